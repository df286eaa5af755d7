/*
 * Drives the client from a cold start through the splash screen, then guest login, then the lobby.
 * Each test polls the scene with Until before acting, so clicks only happen on controls that are
 * already shown. After login the tests also check client state: the stored master address, the
 * login mode, the server-sent bind, cave and store lists, and the top bar's chip, name and level
 * display.
 */
namespace Tests
{
    using Assets._10_Scripts.Buisness;
    using Assets.Scripts.Enums;

    using ClientServerCommuns.Enums;

    using UnityEngine;

    using Xunit;

    using static Harness;

    public class StartAndLoginTests
    {
        [Fact]
        public void FirstStartShowsTheSplashThenTheLoginScreen()
        {
            Start();
            // After a single frame the splash must already be visible, before the login screen
            // appears.
            EngineHost.Frame();
            Assert.True(Visible("Canvas/Splash"));
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            // The first start must store the server's master address under the IP key.
            Assert.Equal(Server.MasterAddress, PlayerPrefs.GetString(StorageKey.IpKey));
            Assert.Equal(LoginMode.NotLogged, ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode);
            // The splash must end up removed from the scene, not just hidden behind the login
            // screen.
            Until(() => Find("Canvas/Splash") == null);
        }

        [Fact]
        public void GuestLoginReachesTheLobbyAfterTheServersBoxes()
        {
            Start();
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            Do("click Canvas/Login/ButtonGuest");

            Until(() => Visible("Canvas/MessageBox/OK"));
            Assert.Equal("Welcome", Text("Canvas/MessageBox/Caption"));
            Do("click Canvas/MessageBox/OK");
            // The same OK button serves both boxes, so the wait also checks that the caption has
            // changed to "Gift". Without that, the second click could land on the closing
            // "Welcome" box.
            Until(() => Visible("Canvas/MessageBox/OK") && Text("Canvas/MessageBox/Caption") == "Gift");
            Do("click Canvas/MessageBox/OK");
            Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay"));

            var player = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer;
            Assert.Equal(LoginMode.Guest, player.IsLogInMode);
            // The counts 5, 3 and 4 are the lists the server returned during login.
            Assert.Equal(5, ListBinds.Instance.ListeBind.Count);
            Assert.Equal(3, ListBinds.Instance.ListeCave.Count);
            Assert.Equal(4, PokerStore.Instance.LstVirtualCurrencyPack.Count);
        }

        [Fact]
        public void LobbyTopBarShowsChipsNameAndLevel()
        {
            StartAsGuest();
            var properties = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties;
            // The guest's 11000 chips are shown with a thousands separator, as "11,000".
            Until(() => Text("Canvas/Main/TopBar/TextAmount") == "11,000");
            Assert.Equal(properties.FirstName, Text("Canvas/Main/TopBar/PlayerName"));
            Assert.Contains("1", Text("Canvas/Main/TopBar/TextLevel"));
            // The level bar's fill is read from the engine's dump text, because it has no text of
            // its own.
            Assert.Contains("ProgressBarLevel fill=0.25", EngineHost.Execute("dump Canvas/Main/TopBar"));
            Assert.True(Visible("Canvas/Main/TopBar/ButtonProfile"));
        }
    }
}
