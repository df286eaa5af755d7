/*
 * Category name strings, each equal to its own field name, kept as static fields so every caller
 * uses the same spelling.
 */
namespace Assets.Scripts.Enums
{
    public static class KGFCategories
    {
        public static string PartyLogique = "PartyLogique";
        public static string Photon = "Photon";
        public static string ApplicationLogique = "ApplicationLogique";
        public static string WWWError = "WWWError";
        public static string Connection = "Connection";
        public static string Facebook = "Facebook";
        public static string Parameters = "Parameters";

    }
}
