/*
 * Login states: NotLogged 0, Guest 1, Facebook 2.
 */
namespace ClientServerCommuns.Enums
{
    public enum LoginMode : byte
    {
        NotLogged = 0,
        Guest,
        Facebook,
    }
}
