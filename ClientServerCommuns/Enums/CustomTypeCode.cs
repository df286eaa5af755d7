/*
 * Byte codes 0 to 8, one for each custom serializable type, in declaration order.
 */
namespace ClientServerCommuns.Enums
{
    public enum CustomTypeCode : byte
    {
        ActivePlayer = 0,
        BaseGame,
        Winners,
        PlayersCards,
        GameProperties,
        PlayerProperties,
        PlayersProperties,
        PokerVirtualCurrencyPack,
        Currency,
    }
}
