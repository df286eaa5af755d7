/*
 * Drives the client through the Harness helpers to test login modes, name merging, the own and
 * another player's profile dialogues, logout and a test level, asserting on both the UI and
 * ApplicationManager.Instance. Player data is read through Me, which goes through the current
 * Instance on each access. Two tests replace Instance during the run and set it back in finally
 * blocks, so the tests after them start from an ordinary manager.
 */
namespace Tests
{
    using System;
    using System.Linq;
    using System.Reflection.Emit;

    using Assets._10_Scripts.Buisness;
    using Assets.Views;

    using ClientServerCommuns.Constant;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using ExitGames.Client.Photon.LoadBalancing;

    using UnityEngine;
    using UnityEngine.UI;

    using Xunit;

    using static Harness;

    public class ProfileTests
    {
        /// <summary>
        /// The own profile sits under Canvas/Main; another player's profile opens at
        /// Canvas/DialogueProfile instead.
        /// </summary>
        private const string Dialogue = "Canvas/Main/DialogueProfile";

        /// <summary>
        /// Read anew on each access, so it follows ApplicationManager.Instance when a test swaps
        /// it.
        /// </summary>
        private static PokerPlayer Me
        {
            get { return ApplicationManager.Instance.GlobalPartyManager.PokerPlayer; }
        }

        private static string Input(string path)
        {
            return Find(path).GetComponent<InputField>().text;
        }

        /// <summary> Reflection's TypeInitializer.Invoke does not run a static constructor that already ran. </summary>
        private static void RerunStaticConstructor()
        {
            // Making ApplicationManager the owner and passing skipVisibility true lets the emitted
            // IL call its non-public type initializer.
            var method = new DynamicMethod("cctor", null, Type.EmptyTypes, typeof(ApplicationManager), true);
            var il = method.GetILGenerator();
            // A direct call runs the initializer's body again even though the runtime already ran
            // it, which is how the check after it sees a TestApplicationManager once LevelName is
            // PokerTest.
            il.Emit(OpCodes.Call, typeof(ApplicationManager).TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)method.CreateDelegate(typeof(Action)))();
        }

        [Fact]
        public void FacebookLoginTakesTheFacebookFirstName()
        {
            Start();
            Until(() => Visible("Canvas/Login/ButtonFacebook"));
            Do("click Canvas/Login/ButtonFacebook");
            CloseBoxes();
            // Both the lobby and the Facebook first name in the top bar must appear before the
            // login mode and Facebook id are checked.
            Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay") && Text("Canvas/Main/TopBar/PlayerName") == "Alice");
            Assert.Equal(LoginMode.Facebook, Me.IsLogInMode);
            Assert.Equal("100000000000001", Me.PlayerProperties.FacebookId);
        }

        [Fact]
        public void MergeNameOnlyForAFacebookLoginNeverRenamed()
        {
            Start();
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            // Logs in with Facebook and waits for it, so the three MergeName calls below differ
            // only in NameChanged and login mode.
            FB.Login("public_profile", null);
            Until(() => FB.IsLoggedIn);
            Me.FacebookName = "Alice";
            Me.PlayerProperties = new PlayerProperties { FirstName = "Bob", NameChanged = true };
            Me.IsLogInMode = LoginMode.Facebook;
            ApplicationManager.Instance.MergeName();
            // NameChanged true keeps Bob even with a Facebook login.
            Assert.Equal("Bob", Me.PlayerProperties.FirstName);

            Me.PlayerProperties.NameChanged = false;
            Me.IsLogInMode = LoginMode.Guest;
            ApplicationManager.Instance.MergeName();
            // Not renamed, but Guest mode also keeps Bob.
            Assert.Equal("Bob", Me.PlayerProperties.FirstName);

            Me.IsLogInMode = LoginMode.Facebook;
            ApplicationManager.Instance.MergeName();
            // Facebook mode with NameChanged false is the only case here that takes FacebookName.
            Assert.Equal("Alice", Me.PlayerProperties.FirstName);
        }

        [Fact]
        public void OwnProfileRenamesPicksAnAvatarAndShowsStatsAndBestHand()
        {
            StartAsGuest();
            var name = Me.PlayerProperties.FirstName;
            Do("click Canvas/Main/TopBar/ButtonProfile");
            Assert.Equal(name, Input(Dialogue + "/InputName"));
            Assert.True(Visible(Dialogue + "/ButtonChangeName"));
            // Typing no text and closing must leave the name as it was.
            Do("type " + Dialogue + "/InputName");
            Do("click " + Dialogue + "/ButtonClose");
            Until(() => Find(Dialogue) == null);
            Assert.Equal(name, Me.PlayerProperties.FirstName);
            Do("click Canvas/Main/TopBar/ButtonProfile");
            Do("type " + Dialogue + "/InputName Zed");
            Do("click " + Dialogue + "/ButtonClose");
            Until(() => Find(Dialogue) == null && Text("Canvas/Main/TopBar/PlayerName") == "Zed");
            // The rename reaches every table's properties, not only the global manager's.
            Assert.All(ApplicationManager.Instance.PartysManagers, table => Assert.True(table.PokerPlayer.PlayerProperties.NameChanged));

            Do("click Canvas/Main/TopBar/ButtonProfile");
            Do("click " + Dialogue + "/ButtonChangePicture");
            Until(() => Visible(Dialogue + "/DialogueAvatars/PopUp/Avatar16"));
            // The picker holds sixteen avatars; waiting for Avatar16 to be visible makes sure the
            // list is filled before counting.
            Assert.Equal(16, Find(Dialogue + "/DialogueAvatars/PopUp").transform.childCount);
            Do("click " + Dialogue + "/DialogueAvatars/PopUp/Avatar3");
            Until(() => Find(Dialogue + "/DialogueAvatars") == null);
            Assert.Equal("avatar3", Find(Dialogue + "/PlayerImage").GetComponent<RawImage>().texture.name);
            // Choosing Avatar3 sets the image texture avatar3 and AvatarID 3 at every table.
            Assert.All(ApplicationManager.Instance.PartysManagers, table => Assert.Equal(3, table.PokerPlayer.PlayerProperties.AvatarID));
            Do("click " + Dialogue + "/ButtonClose");
            Until(() => Find(Dialogue) == null);

            // The same player at tables 1 and 2 checks a hand down to the showdown.
            Do("click Canvas/Main/TopBar/Switch/Button4Tables");
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            Until(() => Visible("Canvas/Main/Tables/Table2/Lobby/ButtonQuickPlay"));
            Do("click Canvas/Main/Tables/Table2/Lobby/ButtonQuickPlay");
            // Each poll clicks any visible, enabled call button on both tables, so the two seats
            // call or check through the hand until a played hand is counted.
            Until(
                () =>
                {
                    foreach (var call in new[] { Table1, "Canvas/Main/Tables/Table2" }.Select(table => table + "/Game/Turn/ButtonCall"))
                    {
                        if (Visible(call) && Find(call).GetComponent<Button>().enabled)
                        {
                            Do("click " + call);
                        }
                    }

                    return Me.PlayerProperties.NbPlayedHand > 0;
                },
                30);
            Do("click Canvas/Main/TopBar/ButtonProfile");
            Assert.Equal("2", Text(Dialogue + "/TextHandsPlayed"));
            // One hand won out of two played is shown as 1 (50.00%).
            Assert.Equal("1 (50.00%)", Text(Dialogue + "/TextHandsWon"));
            Assert.Equal("400", Text(Dialogue + "/TextMaxPot"));
            Assert.Equal("Biggest pot", Text(Dialogue + "/TextBestHand"));
            Assert.True(Visible(Dialogue + "/Card5"));
        }

        [Fact]
        public void AnotherPlayersProfileOpensFromHisSeat()
        {
            StartAsGuest();
            // Kept so the finally block can stop this first client; him holds its properties
            // object, so the name stays readable after Instance changes.
            var first = ApplicationManager.Instance;
            var him = first.GlobalPartyManager.PokerPlayer.PlayerProperties;
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            Until(() => Enumerable.Range(0, 9).Any(i => Text(Table1 + "/Game/Seats/Seat" + i + "/TextName") == him.FirstName));

            // He stays seated (his client no longer serviced) while a second player starts.
            ApplicationManager.Instance = null;
            try
            {
                StartAsGuest();
                Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
                string seat = null;
                // seat is written inside the condition so the found path is usable after Until
                // returns; FirstOrDefault gives null until one of seats 0 to 8 shows his name.
                Until(() => (seat = Enumerable.Range(0, 9).Select(i => Table1 + "/Game/Seats/Seat" + i).FirstOrDefault(s => Text(s + "/TextName") == him.FirstName)) != null);
                Do("click " + seat + "/Avatar");
                Until(() => Visible("Canvas/DialogueProfile/InputName"));
                Assert.Equal(him.FirstName, Input("Canvas/DialogueProfile/InputName"));
                Assert.Equal(him.PokerUserId.ToString(), Text("Canvas/DialogueProfile/TextPlayerId"));
                // When viewing someone else, neither the rename nor the picture button is shown.
                Assert.False(Visible("Canvas/DialogueProfile/ButtonChangeName"));
                Assert.False(Visible("Canvas/DialogueProfile/ButtonChangePicture"));
            }
            finally
            {
                // Stop is called while Instance is the first manager, then the second is put back
                // as the current one.
                var second = ApplicationManager.Instance;
                ApplicationManager.Instance = first;
                Stop();
                ApplicationManager.Instance = second;
            }
        }

        [Fact]
        public void LogoutAndLoginButtonsGoBackToTheLoginScreen()
        {
            StartAsGuest();
            // Captured before logout so its state can still be polled after the UI leaves the
            // table.
            var client = ApplicationManager.Instance.PartysManagers[0].Client;
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            Until(() => client.State == ClientState.Joined);
            Do("click Canvas/Main/TopBar/ButtonLogout");
            // The login screen alone is not enough; the table's connection must also be closed.
            Until(() => Visible("Canvas/Login/ButtonGuest") && client.State == ClientState.Disconnected);

            Do("click Canvas/Login/ButtonGuest");
            CloseBoxes();
            Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay"));
            Do("click Canvas/Main/TopBar/ButtonLogin");
            Until(() => Visible("Canvas/Login/ButtonGuest"));
        }

        [Fact]
        public void ATestLevelRunsAsTheTestMachine()
        {
            // Zero means no run has logged in yet.
            long id = 0;
            try
            {
                for (var run = 0; run < 2; run++)
                {
                    // A new device each run: only the manager's own id can be recognised.
                    Reset();
                    // LevelName must be set before the constructor reruns, since the check below
                    // expects a TestApplicationManager from it.
                    EngineHost.LevelName = "PokerTest";
                    RerunStaticConstructor();
                    Assert.IsType<Assets.Tests.TestApplicationManager>(ApplicationManager.Instance);
                    StartLayout.Build();

                    // The first run logs in as guest; the second is known by its device id and
                    // logs in by itself.
                    if (run == 0)
                    {
                        Until(() => Visible("Canvas/Login/ButtonGuest"));
                        Do("click Canvas/Login/ButtonGuest");
                    }

                    CloseBoxes();
                    Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay"));
                    // The second run must come back with the same PokerUserId as the first.
                    Assert.True(id == 0 || id == Me.PlayerProperties.PokerUserId);
                    id = Me.PlayerProperties.PokerUserId;
                }

                Do("click Canvas/Main/TopBar/ButtonProfile");
                // The profile shows the test machine id constant.
                Assert.Equal(PhoenixPokerConst.TestMachineId, Text(Dialogue + "/TextMachineId"));
            }
            finally
            {
                // Stops the test level, restores the Main level and installs a plain
                // ApplicationManager so later tests do not run on the test manager.
                Stop();
                EngineHost.LevelName = "Main";
                ApplicationManager.Instance = new ApplicationManager();
            }
        }
    }
}
