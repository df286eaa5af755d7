/*
 * Game kinds: Standard 0, Tounament 1, Unknow 2.
 */
namespace ClientServerCommuns.Enums
{
    public enum GameType : byte
    {
        Standard = 0,
        Tounament,
        Unknow
    }
}
