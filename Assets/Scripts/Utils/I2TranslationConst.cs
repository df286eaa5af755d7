/*
 * Term keys for ScriptLocalization, kept as constants so every caller shares one spelling; each
 * value is its constant's name in upper case with no separators, e.g. PlayerAlreadyInRoom holds
 * "PLAYERALREADYINROOM".
 */
namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Names of the terms the code asks ScriptLocalization for.
    /// </summary>
    public static class I2TranslationConst
    {
        public const string Call = "CALL";
        public const string Check = "CHECK";
        public const string Error = "ERROR";
        public const string Gain = "GAIN";
        public const string InsuffisanteAmount = "INSUFFISANTEAMOUNT";
        public const string Level = "LEVEL";
        public const string Place1 = "PLACE1";
        public const string Place2 = "PLACE2";
        public const string Place3 = "PLACE3";
        public const string PlayerAlreadyInRoom = "PLAYERALREADYINROOM";
    }
}
