/*
 * The four betting actions, coded 0 to 3 from Drop.
 */
namespace ClientServerCommuns.Enums
{
    public enum GameOperationType : byte
    {
        Drop = 0,
        Raise,
        Call,
        Check
    }
}
