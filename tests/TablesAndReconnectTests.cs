/*
 * Covers the one-table and four-table layouts and how each table keeps its own waiting toggles. It
 * also covers the client's timed responses to server failures. Elements are addressed by path.
 * After a table switch button is pressed, the Table1 path is used to reach whichever table is now
 * shown, which is how EnterRoom and IsOn work for table 2. The timing tests start a Stopwatch and
 * use InRange bounds to check when the splash, the retry button and the login screen appear, after
 * StopServer or StartServer change the server.
 */
namespace Tests
{
    using System.Diagnostics;

    using Assets._10_Scripts.Buisness;
    using Assets.Scripts.Enums;

    using UnityEngine;
    using UnityEngine.UI;

    using Xunit;

    using static Harness;

    public class TablesAndReconnectTests
    {
        /// <summary>
        /// The Waiting and Retry paths both start at Table1. They are reused for every table the
        /// switch buttons bring into that slot.
        /// </summary>
        private const string Tables = "Canvas/Main/Tables/", Waiting = Table1 + "/Game/Waiting/", Retry = Table1 + "/Splash/Dialogue/ButtonRetry";

        private static bool IsOn(string button)
        {
            return Find(Waiting + button + "/Toggle").GetComponent<Toggle>().isOn;
        }

        /// <summary> The shown table enters a room from the stakes dialog (a watcher: no hand starts). </summary>
        private static void EnterRoom(int table)
        {
            Until(() => Visible(Table1 + "/Lobby/ButtonStakes"));
            Do("click " + Table1 + "/Lobby/ButtonStakes");
            Do("click " + Table1 + "/Lobby/DialogueStakes/ButtonPlay");
            // Table numbers start at 1 and PartysManagers is indexed from 0, so table 2 is checked
            // at index 1.
            Until(() => Visible(Table1 + "/Game") && ApplicationManager.Instance.PartysManagers[table - 1].Screen == PartyScreen.Room);
        }

        [Fact]
        public void OneTableOrFourAndSwitchingKeepsEachTablesPreSelections()
        {
            StartAsGuest();
            Do("click Canvas/Main/TopBar/Switch/Button4Tables");
            Until(() => Visible(Tables + "Table4/Lobby/ButtonQuickPlay") && Visible(Tables + "Table2/Lobby/ButtonQuickPlay"));
            Assert.False(Visible("Canvas/Main/TableButtons"));
            // In the four-table layout, Table1's anchorMin y of 0.5 puts its lower edge at half
            // height.
            Assert.Equal(new Vector2(0f, 0.5f), Find(Table1).GetComponent<RectTransform>().anchorMin);
            Do("click Canvas/Main/TopBar/Switch/Button1Table");
            // Going back to one table removes the other tables' objects and brings back the table
            // switch buttons.
            Until(() => Find(Tables + "Table2") == null && Visible(Table1 + "/Lobby/ButtonQuickPlay"));
            Assert.True(Visible("Canvas/Main/TableButtons/ButtonTable4"));

            // Table 1 ticks "call any" then unticks it; table 2 ticks "drop".
            EnterRoom(1);
            Do("toggle " + Waiting + "ButtonCallAny/Toggle on");
            Do("toggle " + Waiting + "ButtonCallAny/Toggle off");
            Do("click Canvas/Main/TableButtons/ButtonTable2");
            EnterRoom(2);
            Do("toggle " + Waiting + "ButtonDrop/Toggle on");

            Do("click Canvas/Main/TableButtons/ButtonTable1");
            Assert.True(Visible(Table1 + "/Game"));
            // Table 1 ticked "call any" and then unticked it, and "drop" was only ticked on table
            // 2. So both toggles must be off here.
            Assert.False(IsOn("ButtonCallAny") || IsOn("ButtonDrop"));
            Do("click Canvas/Main/TableButtons/ButtonTable2");
            // Switching back to table 2 must bring back its own "drop" tick.
            Assert.True(IsOn("ButtonDrop"));
            Assert.False(IsOn("ButtonCallAny"));
        }

        [Fact]
        public void AJoinOverEighteenSecondsFailsToTheSplashWhoseRetryDialogShowsTenSecondsLater()
        {
            StartAsGuest();
            var party = ApplicationManager.Instance.PartysManagers[0];
            // hang: true is used so the join attempt does not fail straight away.
            StopServer(hang: true);
            var clock = Stopwatch.StartNew();
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            // The 25 passed to Until is above the 21-second upper bound checked next, so the wait
            // can cover the whole range.
            Until(() => party.Screen == PartyScreen.Splash, 25);
            Assert.InRange(clock.Elapsed.TotalSeconds, 18, 21);
            // When the splash first appears, the retry button must not be shown yet.
            Assert.True(Visible(Table1 + "/Splash") && !Visible(Retry));

            clock.Restart();
            Until(() => Visible(Retry), 15);
            // The retry button must appear 10 to 13 seconds after the splash.
            Assert.InRange(clock.Elapsed.TotalSeconds, 10, 13);
        }

        [Fact]
        public void TheLobbyClientFailingWithNoTableInARoomGoesToTheLoginScreenAfterTenSeconds()
        {
            StartAsGuest();

            // A first error ends by reconnecting; the next one counts its ten seconds again.
            StopServer();
            Until(() => Visible("Canvas/Splash"));
            // The server stays down for 3 seconds of engine time, which is shorter than the ten
            // seconds that would lead to the login screen.
            EngineHost.RunFor(3);
            StartServer();
            Until(() => !Visible("Canvas/Splash") && Visible(Table1 + "/Lobby/ButtonQuickPlay"));
            // The clock starts only after the reconnect. The login screen must then follow the
            // second failure within 10 to 13 seconds, which shows that the first failure's time
            // was not carried over.
            var clock = Stopwatch.StartNew();
            StopServer();
            Until(() => Visible("Canvas/Splash"));
            Until(() => Visible("Canvas/Login/ButtonGuest"), 15);
            Assert.InRange(clock.Elapsed.TotalSeconds, 10, 13);
        }

        [Fact]
        public void WithTheWebApiDownTheStoredMasterAddressIsUsed()
        {
            Start();
            // The web part is left down, so login can only reach the master address through the
            // stored IP key.
            StartServer(web: false);
            PlayerPrefs.SetString(StorageKey.IpKey, Server.MasterAddress);
            Until(() => Visible("Canvas/Login/ButtonGuest"));
        }
    }
}
