/*
 * Holds the identifier string for the chip currency.
 */
namespace Assets.Scripts.Enums
{
    public static class CurrencyConst
    {
        public static string Chip = "currency_chip";
    }
}
