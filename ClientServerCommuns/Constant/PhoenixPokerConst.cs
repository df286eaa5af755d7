/*
 * Connection settings and path fragments for the web endpoints. Three of the base addresses read
 * the POKER_WEB_BASE environment variable and fall back to a built-in default when it is unset.
 * When the variable is set, all three share the same base.
 */
namespace ClientServerCommuns.Constant
{
    public static class PhoenixPokerConst
    {
        public static string MasterURL
        {
            // With UseLocalIp set to false as shown, this always returns MasterURLProd.
            get { return UseLocalIp ? MasterURLLocal : MasterURLProd; }
        }

        public static readonly bool AllowSamePlayerMultipleTimeInRoom = true;
        public static readonly bool UseLocalIp = false;
        public static readonly string LocalIp = "169.254.174.46:5055";

        /// <summary>
        /// Static readonly fields are read once, when the type initializes. Changing POKER_WEB_BASE
        /// after that has no effect.
        /// </summary>
        private static readonly string MasterURLProd = System.Environment.GetEnvironmentVariable("POKER_WEB_BASE") ?? "http://webapi.example/";
        private static readonly string MasterURLLocal = "http://localhost/";
        public static readonly string PrivatePartyServer = System.Environment.GetEnvironmentVariable("POKER_WEB_BASE") ?? "http://privateparty.example/";
        public static readonly string PrivatePartyURL = "phoenixpoker://directGame";
        public static readonly string PrivatePartySheme = "phoenixpoker";
        public static readonly string GoogleKey = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// The result ends in "shortUrl=", so callers append the URL to shorten.
        /// </summary>
        public static readonly string GoogleApisUrlShortener = (System.Environment.GetEnvironmentVariable("POKER_WEB_BASE") ?? "https://www.googleapis.com/") + "urlshortener/v1/url?key=" + GoogleKey + "&shortUrl=";


        public static readonly string VariablesGlobalPath = "api/values/";
        public static readonly string InitDbforTestGlobalPath = "api/InitDbForTest/";
        public static readonly string PrivatePartyPath = "privateParty/Details/";
        public static readonly string LoggerPath = "api/logger/";
        public static readonly string GameId = "GameId";
        public static readonly string TestMachineId = "TestMachine";

    }
}
