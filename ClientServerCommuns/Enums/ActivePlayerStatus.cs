/*
 * Serializable player states, numbered upward from Droped at 0.
 */
namespace ClientServerCommuns.Enums
{
    [System.Serializable]
    public enum ActivePlayerStatus : byte
    {
        Droped = 0,
        WaitingHisTurn,
        WaitingNextGame,
        CurrentPlayer,
        AllIn,
        Watcher,
    }
}
