/*
 * Byte keys for bind entries: blinds, buy-in limits, ids, cave and fees.
 */
namespace ClientServerCommuns.Enums
{
    public enum BindElementCode : byte
    {
        LowBind = 255,
        HightBind = 253,
        MinBuyIn = 251,
        MaxBuyIn = 249,
        BindId = 247,
        CaveId = 246,
        Cave = 245,
        Frais = 244,
    }
}
