using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Constant;

namespace Assets.Tests
{
    /// <summary>
    /// The application manager of the test levels (a level name holding "Test"): it signs in
    /// as the test machine.
    /// </summary>
    public class TestApplicationManager : ApplicationManager
    {
        public override string DeviceUniqueIdentifier
        {
            get { return PhoenixPokerConst.TestMachineId; }
        }
    }
}
