/*
 * Integer codes naming each server event kind, from joining a game to refreshing the store. The
 * values are distinct but not contiguous.
 */
namespace ClientServerCommuns.Code
{
    public enum EventCode : int
    {
        JoinOrCreateGame = 223,
        PropertiesChanged = 253,
        StartHand = 251,
        RoomStatusChange = 249,
        WinEvent = 252,
        NextTurn = 247,
        TournamentWinne = 246,
        MoneyToPot = 245,
        PlayerProperties = 244,
        PlayerOperation = 243,
        Message = 242,
        RefreshStore = 241,
    }
}
