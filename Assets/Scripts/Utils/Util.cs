using System.Globalization;

namespace Assets.Scripts.Utils
{
    public static class Util
    {
        /// <summary>
        /// Chip amounts with a comma between thousands, e.g. 1250000 gives "1,250,000".
        /// </summary>
        public static string ConvertMoneyToString(long amount)
        {
            return amount.ToString("N0", CultureInfo.InvariantCulture);
        }
    }
}
