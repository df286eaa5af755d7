/*
 * String key naming the master server address among global variables.
 */
namespace ClientServerCommuns.Constant
{
    public static class PhoenixPokerVariablesGlobal
    {
        public static readonly string MasterServerAddress = "MasterServerAddress";
    }
}
