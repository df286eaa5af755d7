/*
 * Holds the static key string IpKey, which is equal to its own name.
 */
namespace Assets.Scripts.Enums
{
    public  class StorageKey
    {
        public static string IpKey = "IpKey";
    }
}
