/*
 * Drives the guest lobby through the console and checks what each dialogue offers and where the
 * client ends up. Each test starts a fresh client through Harness, clicks and slides controls by
 * scene path, then waits with Until while frames run, because server answers arrive over later
 * frames. Table(index) reaches the party manager behind a table, so a test can read its game
 * properties, room and seat state. The last test feeds lobby lists straight to ListBinds and
 * restores them afterwards.
 */
namespace Tests
{
    using System;
    using System.Linq;

    using Assets._10_Scripts.Buisness;
    using Assets._10_Scripts.Buisness.Interface;

    using ClientServerCommuns.Enums;

    using UnityEngine;
    using UnityEngine.UI;

    using Xunit;

    using static Harness;

    using Hashtable = ExitGames.Client.Photon.Hashtable;

    /// <summary> A guest holds 11,000 chips (10,000 + the 1,000 gift); the stakes and buy-ins are tests/server-data.json's. </summary>
    public class LobbyTests
    {
        private const string Lobby = Table1 + "/Lobby/";
        private const string Game = Table1 + "/Game/";

        /// <summary>
        /// Index 0 is Table1. The private-games test reaches Table2 and Table3 through indices 1
        /// and 2 after switching to four tables.
        /// </summary>
        private static IPartyManager Table(int index)
        {
            return ApplicationManager.Instance.PartysManagers[index];
        }

        /// <summary>
        /// Gives the slider's maximum first and its current value second, the order the assertions
        /// below use.
        /// </summary>
        private static float[] SliderOf(string dialogue)
        {
            var slider = Find(Lobby + dialogue + "/Slider").GetComponent<Slider>();
            return new[] { slider.maxValue, slider.value };
        }

        private static string[] Texts(string dialogue, params string[] names)
        {
            return names.Select(name => Text(Lobby + dialogue + "/" + name)).ToArray();
        }

        /// <summary>
        /// Waiting for quick play's button keeps the next click from running before the lobby is
        /// shown again.
        /// </summary>
        private static void BackToLobby()
        {
            Do("click " + Game + "ButtonLobby");
            Until(() => Visible(Lobby + "ButtonQuickPlay"));
        }

        [Fact]
        public void StakesDialogPlaysTheChosenStakeAndQuickPlaySitsAtTheServersPick()
        {
            StartAsGuest();
            Do("click " + Lobby + "ButtonStakes");
            // Every small blind is within a fifth of the chips; the pick is the cheapest above 0.25 % (27.5).
            Assert.Equal(new[] { 5f, 4f }, SliderOf("DialogueStakes"));
            Assert.Equal(new[] { "50/100", "1,000/10,000" }, Texts("DialogueStakes", "TextBinds", "TextBuyIn"));
            Do("slide " + Lobby + "DialogueStakes/Slider 2");
            // The slider's value is the stake number: sliding to 2 shows stake 2's blinds and
            // buy-in range, and playing then sends BindID 2.
            Assert.Equal(new[] { "10/20", "200/2,000" }, Texts("DialogueStakes", "TextBinds", "TextBuyIn"));
            Do("click " + Lobby + "DialogueStakes/ButtonPlay");
            Until(() => Visible(Game + "ButtonLobby"));
            Assert.Equal(2, Table(0).GameProperty.BindID);
            // Playing from the dialogue only joins the game without seating the player, unlike
            // quick play below.
            Assert.False(Table(0).PokerPlayer.IsSit);

            BackToLobby();
            Do("click " + Lobby + "ButtonQuickPlay");
            Until(() => Table(0).PokerPlayer.IsSit);
            // The dearest stake whose minimum buy-in fits a quarter of the chips; auto-sit buys in that quarter.
            Assert.Equal(5, Table(0).GameProperty.BindID);
            // 2,750 is a quarter of 11,000, and the top bar then shows the rest: 11,000 − 2,750 =
            // 8,250.
            Until(() => Text(Game + "Seats/Seat0/TextAmount") == "2,750");
            Until(() => Text("Canvas/Main/TopBar/TextAmount") == "8,250");
        }

        [Fact]
        public void SitAndGoDialogShowsBuyInFeeAndPrizesAndQuickSitAndGoSits()
        {
            StartAsGuest();
            Do("click " + Lobby + "ButtonSitAndGo");
            string[] names = { "TextBuyIn", "TextFee", "TextPrize1", "TextPrize2", "TextPrize3" };
            // No buy-in is above a quarter of the chips: the dearest is picked.
            Assert.Equal(new[] { 3f, 3f }, SliderOf("DialogueSitAndGo"));
            Assert.Equal(new[] { "1,000", "100", "4,500", "2,700", "1,800" }, Texts("DialogueSitAndGo", names));
            Do("slide " + Lobby + "DialogueSitAndGo/Slider 1");
            // Sliding to sit-and-go 1 scales every figure to a tenth of those shown for sit-and-go
            // 3.
            Assert.Equal(new[] { "100", "10", "450", "270", "180" }, Texts("DialogueSitAndGo", names));
            Do("click " + Lobby + "DialogueSitAndGo/ButtonPlay");
            Until(() => Visible(Game + "ButtonLobby"));
            Assert.Equal(GameType.Tounament, Table(0).GameProperty.GameType);
            // CaveId carries the chosen sit-and-go, here the 1 the slider was moved to.
            Assert.Equal(1, Table(0).GameProperty.CaveId);

            BackToLobby();
            Do("click " + Lobby + "ButtonQuickSitAndGo");
            Until(() => Table(0).PokerPlayer.IsSit);
            Assert.Equal(3, Table(0).GameProperty.CaveId);
            Until(() => Text(Game + "Seats/Seat0/TextAmount") == "1,000");
            // The top bar drops by buy-in plus fee, 11,000 − 1,000 − 100 = 9,900, while the seat
            // shows the 1,000 buy-in.
            Until(() => Text("Canvas/Main/TopBar/TextAmount") == "9,900");
        }

        [Fact]
        public void PrivateGamesComeFromTheDialogsAndAreJoinedByTheirShortLink()
        {
            const string Lobby2 = "Canvas/Main/Tables/Table2/Lobby/", Lobby3 = "Canvas/Main/Tables/Table3/Lobby/";
            StartAsGuest();
            // Four tables give Table2 and Table3 lobbies of their own, each behind its own party
            // manager.
            Do("click Canvas/Main/TopBar/Switch/Button4Tables");
            Until(() => Visible(Lobby2 + "ButtonPrivate") && Visible(Lobby3 + "ButtonPrivate"));
            Do("click " + Lobby + "ButtonPrivate");
            Do("click " + Lobby + "DialoguePrivate/ButtonSitAndGo");
            Do("slide " + Lobby + "DialogueSitAndGo/Slider 1");
            Do("click " + Lobby + "DialogueSitAndGo/ButtonPlay");
            Until(() => Visible(Game + "ButtonPrivateLink"));
            var game = Table(0).GameProperty;
            Assert.True(game.Private && game.GameType == GameType.Tounament && game.CaveId == 1);
            Do("click " + Game + "ButtonPrivateLink");
            // One frame passes so the link dialogue is open with its field filled before it is
            // read.
            EngineHost.Frame();
            var link = Find(Game + "DialoguePrivateLink/InputUrl").GetComponent<InputField>().text;
            Assert.StartsWith(Server.WebBase + "s/", link);

            Do("click " + Lobby2 + "ButtonPrivate");
            Do("click " + Lobby2 + "DialoguePrivate/ButtonJoin");
            Do("type " + Lobby2 + "DialoguePrivate/DialogueJoinPrivate/InputUrl " + link);
            Do("click " + Lobby2 + "DialoguePrivate/DialogueJoinPrivate/ButtonOk");
            // The second table joins the first table's room, so that room counts two players.
            Until(() => Table(0).Client.CurrentRoom.Players.Count == 2);
            Assert.Equal(Table(0).Client.CurrentRoom.Name, Table(1).Client.CurrentRoom.Name);

            Do("click " + Lobby3 + "ButtonPrivate");
            Do("click " + Lobby3 + "DialoguePrivate/ButtonQuickPlay");
            // The cheapest small blind above 0.25 % of the chips (27.5).
            Assert.Equal(4, Table(2).GameProperty.BindID);
            Until(() => Table(2).PokerPlayer.IsSit);
            Assert.True(Table(2).GameProperty.Private);
            // Quick play from the private dialogue makes a new private room rather than joining
            // the first table's.
            Assert.NotEqual(Table(0).Client.CurrentRoom.Name, Table(2).Client.CurrentRoom.Name);
        }

        [Fact]
        public void AGameIdInTheStartLinkIsJoinedByTableOne()
        {
            var id = Guid.NewGuid().ToString();
            // The start URL carries a GameId. After the guest login, table one goes straight into
            // a private room named by that id, skipping the lobby.
            Start(null, "phoenixpoker://directGame?GameId=" + id);
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            Do("click Canvas/Login/ButtonGuest");
            Until(() => Visible(Game + "ButtonLobby"));
            Assert.Equal(id, Table(0).Client.CurrentRoom.Name);
            Assert.True(Table(0).GameProperty.Private);
        }

        [Fact]
        public void DialogsOfferWhatTheChipsAffordOrSayTheyAreTooFew()
        {
            StartAsGuest();
            // The balance is set directly on the player's properties, so each dialogue opened
            // below reads the amount set just before it.
            var player = Table(0).PokerPlayer.PlayerProperties;
            // A fifth (25) affords small blinds 5 to 25; the pick is the cheapest above 0.25 % (0.31).
            player.GlobalAmount = 125;
            Do("click " + Lobby + "ButtonStakes");
            Assert.Equal(new[] { 3f, 1f }, SliderOf("DialogueStakes"));
            Do("click " + Lobby + "DialogueStakes/ButtonClose");
            // Buy-ins up to 500 are affordable; the pick is the cheapest above a quarter (125).
            player.GlobalAmount = 500;
            Do("click " + Lobby + "ButtonSitAndGo");
            Assert.Equal(new[] { 2f, 2f }, SliderOf("DialogueSitAndGo"));
            Do("click " + Lobby + "DialogueSitAndGo/ButtonClose");

            // With 20 chips a fifth is 4, below the smallest small blind of 5, and every buy-in is
            // above 20, so both buttons bring the message box instead of a dialogue.
            player.GlobalAmount = 20;
            foreach (var dialogue in new[] { "Stakes", "SitAndGo" })
            {
                Do("click " + Lobby + "Button" + dialogue);
                Until(() => Visible("Canvas/MessageBox/OK"));
                Assert.Equal("You do not have enough chips.", Text("Canvas/MessageBox/Text"));
                Do("click Canvas/MessageBox/OK");
                // A frame passes after OK before checking that no dialogue object was left behind.
                EngineHost.Frame();
                Assert.Null(Find(Lobby + "Dialogue" + dialogue));
            }

            // Private quick sit-and-go: no buy-in is above a quarter of 11,000, so the dearest.
            player.GlobalAmount = 11000;
            Do("click " + Lobby + "ButtonPrivate");
            Do("click " + Lobby + "DialoguePrivate/ButtonQuickSitAndGo");
            Assert.Equal(3, Table(0).GameProperty.CaveId);
            Assert.Equal(GameType.Tounament, Table(0).GameProperty.GameType);
        }

        [Fact]
        public void ServerListsReplaceTheOldOnesKeyedByIntAndByte()
        {
            // ListBinds is a shared singleton, so its lists are kept here and put back in finally
            // for the tests that follow.
            var lists = ListBinds.Instance;
            var binds = lists.ListeBind;
            var caves = lists.ListeCave;
            try
            {
                // Outer keys are ints and inner keys are element codes cast to byte. The second
                // bind list replaces the first whole, so stake 1 does not survive.
                lists.OnListBindReceived(new Hashtable { { 1, new Hashtable { { (byte)BindElementCode.LowBind, 5L } } } });
                lists.OnListBindReceived(new Hashtable { { 7, new Hashtable { { (byte)BindElementCode.LowBind, 50L }, { (byte)BindElementCode.BindId, 7 } } } });
                lists.OnListCaveReceived(new Hashtable { { 3, new Hashtable { { (byte)BindElementCode.Cave, 1000L } } } });
                Assert.Equal(new[] { 7 }, lists.ListeBind.Keys);
                Assert.Equal(50L, lists.ListeBind[7][(byte)BindElementCode.LowBind]);
                // BindId comes back as the int sent and LowBind as the long sent, so values keep
                // the types the server gave them.
                Assert.Equal(7, lists.ListeBind[7][(byte)BindElementCode.BindId]);
                Assert.Equal(new[] { 3 }, lists.ListeCave.Keys);
                Assert.Equal(1000L, lists.ListeCave[3][(byte)BindElementCode.Cave]);
            }
            finally
            {
                lists.ListeBind = binds;
                lists.ListeCave = caves;
            }
        }
    }
}
