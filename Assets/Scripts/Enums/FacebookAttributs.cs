/*
 * Holds the Facebook profile field key for the first name.
 */
namespace Assets.Scripts.Enums {
    public static class FacebookAttributs {
        public const string FirstName = "first_name";
    }
}
