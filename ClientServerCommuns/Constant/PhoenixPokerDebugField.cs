/*
 * String names for the fields of a debug record: level, category, message, object name, stack
 * trace, poker id and player name.
 */
namespace ClientServerCommuns.Constant
{
    public static class PhoenixPokerDebugField
    {
        public static readonly string TheLevel = "TheLevel";
        public static readonly string TheCategory = "TheCategory";
        public static readonly string TheMessage = "TheMessage";
        public static readonly string TheObjectName = "TheObjectName";
        public static readonly string TheStackTrace = "TheStackTrace";
        public static readonly string PokerId = "PokerId";
        public static readonly string Name = "Name";
    }
}
