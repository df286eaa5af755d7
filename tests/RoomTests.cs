namespace Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;

    using Assets._10_Scripts.Buisness;
    using Assets.Scripts.Enums;

    using Soomla.Store;

    using UnityEngine;
    using UnityEngine.UI;

    using Xunit;

    using static Harness;

    /// <summary> Seats, hands and the sit-and-go end; two players are tables 1 and 2 in four-table mode. </summary>
    public class RoomTests
    {
        private const string Tables = "Canvas/Main/Tables/";
        private const string G1 = Table1 + "/Game";
        private const string G2 = Tables + "Table2/Game";

        private static int Chips
        {
            get { return StoreInventory.GetItemBalance(CurrencyConst.Chip); }
        }

        [Fact]
        public void AnEmptySeatIsBoughtThroughTheDialogueAndStandingUpGivesTheChipsBack()
        {
            StandingAtTheDefaultStake();
            Do("click " + G1 + "/Seats/Seat3/Avatar");
            Until(() => Visible(G1 + "/DialogueBuyIn/ButtonBuyIn"));
            // Steps of the minimum buy-in up to the maximum, the middle one first.
            Assert.Equal("1,000 10,000 5,000", string.Join(" ", new[] { "TextMinBuyIn", "TextMaxBuyIn", "TextBuyIn" }.Select(t => Text(G1 + "/DialogueBuyIn/" + t))));
            Do("slide " + G1 + "/DialogueBuyIn/Slider 3");
            Assert.Equal("3,000", Text(G1 + "/DialogueBuyIn/TextBuyIn"));
            Do("click " + G1 + "/DialogueBuyIn/ButtonBuyIn");

            // Seat 3 is turned to the player's own place, slot 0; the buy-in leaves the chips.
            Until(() => Text(G1 + "/Seats/Seat0/TextAmount") == "3,000" && Text("Canvas/Main/TopBar/TextAmount") == "8,000");
            Assert.Equal(3, Party(0).PokerPlayer.BasePlayer.Position);
            Assert.Null(Find(G1 + "/DialogueBuyIn"));

            // The seat's profile picture is fetched once, not again at each redraw it brings.
            Assert.InRange(PictureAnswersInTwoSeconds(), 0, 2);

            Do("click " + G1 + "/ButtonStandUp");
            Until(() => Text(G1 + "/Seats/Seat0/TextName") == string.Empty && Chips == 11000);

            // With the picture server out of reach, a failed fetch is not sent again at once.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            Environment.SetEnvironmentVariable("POKER_WEB_BASE", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/");
            try
            {
                Do("click " + G1 + "/Seats/Seat3/Avatar");
                Until(() => Visible(G1 + "/DialogueBuyIn/ButtonBuyIn"));
                Do("click " + G1 + "/DialogueBuyIn/ButtonBuyIn");
                Until(() => Text(G1 + "/Seats/Seat0/TextAmount") == "5,000");
                Assert.InRange(PictureAnswersInTwoSeconds(), 0, 2);
            }
            finally
            {
                Environment.SetEnvironmentVariable("POKER_WEB_BASE", Server.WebBase);
            }

            Do("click " + G1 + "/ButtonLobby");
            Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay"));
        }

        [Fact]
        public void BuyInChoicesFollowTheChipsHeld()
        {
            StandingAtTheDefaultStake();
            var player = Party(0).PokerPlayer;

            // The dialogue's middle step drops under the chips held, to one step at least.
            foreach (var (held, shown) in new[] { (3500L, "2,000"), (500L, "1,000") })
            {
                player.PlayerProperties.GlobalAmount = held;
                Do("click " + G1 + "/Seats/Seat3/Avatar");
                Until(() => Visible(G1 + "/DialogueBuyIn/ButtonBuyIn"));
                Assert.Equal(shown, Text(G1 + "/DialogueBuyIn/TextBuyIn"));
                Do("click " + G1 + "/DialogueBuyIn/ButtonClose");
                Until(() => Find(G1 + "/DialogueBuyIn") == null);
            }

            // Auto-sit takes a quarter of the chips held up to the maximum, and never sits under
            // the minimum: 750 is not sent, 25,000 becomes 10,000.
            player.PlayerProperties.GlobalAmount = 3000;
            Party(0).RoomManager.AutoSit();
            player.PlayerProperties.GlobalAmount = 100000;
            Party(0).RoomManager.AutoSit();
            Until(() => Text(G1 + "/Seats/Seat0/TextAmount") == "10,000");
            Assert.Equal(1000, Chips);

            // A seat the server refuses takes nothing and says so.
            player.PlayerProperties.GlobalAmount = 100000;
            Party(0).RoomManager.AutoSit();
            Until(() => Visible("Canvas/MessageBox/OK"));
            Assert.Equal("You do not have enough chips.", Text("Canvas/MessageBox/Text"));
            Assert.Equal(1000, Chips);
        }

        [Fact]
        public void ASitAndGoSeatCostsTheBuyInAndFeeAndStandingUpGivesNothingBack()
        {
            StartAsGuest();
            Do("click " + Table1 + "/Lobby/ButtonQuickSitAndGo");
            Until(() => Text(G1 + "/Seats/Seat0/TextAmount") == "1,000" && Chips == 9900);
            Do("click " + G1 + "/ButtonStandUp");
            Until(() => Text(G1 + "/Seats/Seat0/TextName") == string.Empty);
            Assert.Equal(9900, Chips);
        }

        [Fact]
        public void AHandIsDealtBetWithTheTurnButtonsAndWon()
        {
            TwoTablesInAHand();
            Until(() => Visible(G1 + "/Seats/Seat0/Card0") && Visible(G1 + "/Seats/Seat1/CardBack"));
            Assert.Equal("Call 100", Text(G2 + "/Turn/ButtonCall/TextCall") + " " + Text(G2 + "/Turn/ButtonCall/TextCallAmount"));

            // Table 1 chooses its check ahead; it is played when its turn comes, and the flop
            // follows with both bets flying to the pot.
            Do("toggle " + G1 + "/Waiting/ButtonCheck/Toggle on");
            Do("click " + G2 + "/Turn/ButtonCall");
            Until(() => Visible(G1 + "/Card2") && Tokens(G1, string.Empty) == 2 && Visible(G2 + "/Turn/ButtonRaise"));
            Assert.Equal("400", Text(G1 + "/Pot/TextPot"));
            Assert.False(Find(G1 + "/Waiting/ButtonCheck/Toggle").GetComponent<Toggle>().isOn);
            Assert.Equal("Check", Text(G2 + "/Turn/ButtonCall/TextCall"));
            Assert.False(Visible(G2 + "/Turn/ButtonCall/TextCallAmount"));

            // Raises with the slider, from the lowest (half the big blind) to table 1's stack.
            Do("click " + G2 + "/Turn/ButtonRaise");
            Assert.Equal("100", Text(G2 + "/Turn/TextRaise"));
            Raise(G2, 300, false);
            Until(() => Visible(G1 + "/Turn/ButtonRaise") && Text(G1 + "/Turn/ButtonCall/TextCallAmount") == "300");
            Raise(G1, 2550);
            Until(() => Visible(G2 + "/Turn") && Text(G2 + "/Turn/ButtonCall/TextCall") == "All-in");
            Assert.Equal("1,562", Text(G2 + "/Turn/ButtonCall/TextCallAmount"));
            Assert.False(Visible(G2 + "/Turn/ButtonRaise"));
            Do("click " + G2 + "/Turn/ButtonCall");

            // The board is dealt out; table 1 (the first seat in) wins the pot, table 2 is out.
            Until(() => Find("WinParticle") != null);
            Until(() => Tokens(G1, "4,812") == 1 && Visible(G1 + "/Card4"));
            Assert.Equal("4,812", Text(G1 + "/Seats/Seat0/TextAmount"));
            Assert.Equal(string.Empty, Text(G1 + "/Seats/Seat1/TextName"));
            Assert.True(Visible(G2 + "/Seats/Seat0/Card1"));
            Assert.Equal(new[] { "BigMoney", "Check", "OneMoney" }, SoundManager.Played.Distinct().OrderBy(s => s));

            // Standing up gives back the stack won: the two buy-ins were 2,750 and 2,062.
            Do("click " + G1 + "/ButtonStandUp");
            Until(() => Chips == 11000);
        }

        [Fact]
        public void PreSelectionsArePlayedOnceAndCheckOrFoldFoldsOnlyWhenSomethingIsOwed()
        {
            TwoTablesInAHand();

            // Nothing owed: check-or-fold checks.
            Do("toggle " + G1 + "/Waiting/ButtonCheckDrop/Toggle on");
            Do("click " + G2 + "/Turn/ButtonCall");
            Until(() => Visible(G1 + "/Card2") && Visible(G2 + "/Turn/ButtonRaise"));

            // Played once: table 1's next turn, with 300 owed, is its own to play.
            Raise(G2, 300);
            Until(() => Visible(G1 + "/Turn/ButtonCall") && Text(G1 + "/Turn/ButtonCall/TextCallAmount") == "300");
            Do("click " + G1 + "/Turn/ButtonCall");
            Until(() => Visible(G1 + "/Card3") && Visible(G2 + "/Turn/ButtonDrop"));

            // A choice still waiting when the hand is won is dropped with it.
            Do("toggle " + G1 + "/Waiting/ButtonCallAny/Toggle on");
            Do("click " + G2 + "/Turn/ButtonDrop");

            // Next hand: table 1 (small blind) raises on its own; table 2 owes and folds.
            Until(() => Visible(G1 + "/Turn/ButtonRaise") && Visible(G2 + "/Waiting/ButtonCheckDrop"));
            Do("toggle " + G2 + "/Waiting/ButtonCheckDrop/Toggle on");
            Raise(G1, 300);
            Until(() => SoundManager.Played.Count(s => s == "Drop") == 4);
        }

        [Fact]
        public void TheSitAndGoEndShowsEachPlaceAndGainAndCreditsThePrizes()
        {
            StartAsGuest();
            Do("click Canvas/Main/TopBar/Switch/Button4Tables");
            Until(() => Visible(Tables + "Table2/Lobby/ButtonSitAndGo"));
            foreach (var (table, seat) in new[] { (1, 3), (2, 5) })
            {
                var lobby = Tables + "Table" + table + "/Lobby";
                Do("click " + lobby + "/ButtonSitAndGo");
                Until(() => Visible(lobby + "/DialogueSitAndGo/ButtonPlay"));
                Do("click " + lobby + "/DialogueSitAndGo/ButtonPlay");

                // A sit-and-go seat is taken at once, without the buy-in dialogue.
                var game = Tables + "Table" + table + "/Game";
                Until(() => Visible(game + "/Seats/Seat" + seat + "/Avatar"));
                Do("click " + game + "/Seats/Seat" + seat + "/Avatar");
                Until(() => Party(table - 1).PokerPlayer.BasePlayer.Position == seat);
            }

            // Its one hand: table 2 (small blind) drops, table 1 ends first.
            Until(() => Visible(G2 + "/Turn/ButtonDrop"));
            Do("click " + G2 + "/Turn/ButtonDrop");
            Until(() => Visible(G1 + "/DialogueSitAndGoResult/ButtonClose") && Visible(G2 + "/DialogueSitAndGoResult/ButtonClose"));
            Assert.Equal("1st place Gain: 4,500", Text(G1 + "/DialogueSitAndGoResult/TextPlace") + " " + Text(G1 + "/DialogueSitAndGoResult/TextGain"));
            Assert.Equal("2nd place Gain: 2,700", Text(G2 + "/DialogueSitAndGoResult/TextPlace") + " " + Text(G2 + "/DialogueSitAndGoResult/TextGain"));

            // Two seats of 1,000 + 100 paid, both prizes credited.
            Assert.Equal(11000 - 2200 + 4500 + 2700, Chips);
            Do("click " + G1 + "/DialogueSitAndGoResult/ButtonClose");
            Until(() => Find(G1 + "/DialogueSitAndGoResult") == null);
        }

        /// <summary> How many profile-picture answers, good or failed, the client logs in two seconds of frames. </summary>
        private static int PictureAnswersInTwoSeconds()
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                EngineHost.RunFor(2);
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString().Split('\n').Count(line => line.Contains("Poker player OnRequestFaceBookImageFinished"));
        }

        private static PartyManager Party(int index)
        {
            return (PartyManager)ApplicationManager.Instance.PartysManagers[index];
        }

        /// <summary> In a room of the stakes dialogue's first choice (buy-in 1,000 to 10,000), standing. </summary>
        private static void StandingAtTheDefaultStake()
        {
            StartAsGuest();
            Do("click " + Table1 + "/Lobby/ButtonStakes");
            Until(() => Visible(Table1 + "/Lobby/DialogueStakes/ButtonPlay"));
            Do("click " + Table1 + "/Lobby/DialogueStakes/ButtonPlay");
            Until(() => Visible(G1 + "/Seats/Seat3/Avatar"));
        }

        /// <summary>
        /// Tables 1 and 2 quick-play into one game, sat at once with a quarter of the chips (table
        /// 1 at seat 0 with 2,750, table 2 at seat 1 with 2,062); table 2, the small blind, plays first.
        /// </summary>
        private static void TwoTablesInAHand()
        {
            StartAsGuest();
            Do("click Canvas/Main/TopBar/Switch/Button4Tables");
            Until(() => Visible(Tables + "Table2/Lobby/ButtonQuickPlay"));
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            Until(() => Text(G1 + "/Seats/Seat0/TextAmount") == "2,750");
            Do("click " + Tables + "Table2/Lobby/ButtonQuickPlay");
            Until(() => Visible(G2 + "/Turn/ButtonCall") && Visible(G1 + "/Waiting/ButtonCheck"));

            // Each table shows its own player on slot 0, the other seats turned round with it.
            Assert.Equal("1,962", Text(G1 + "/Seats/Seat1/TextAmount"));
            Assert.Equal("2,550", Text(G2 + "/Seats/Seat8/TextAmount"));
        }

        private static void Raise(string game, int amount, bool open = true)
        {
            if (open)
            {
                Do("click " + game + "/Turn/ButtonRaise");
            }
            Do("slide " + game + "/Turn/SliderRaise " + amount);
            Do("click " + game + "/Turn/ButtonRaise");
        }

        /// <summary> The chip tokens flying over the table with that amount written on them. </summary>
        private static int Tokens(string game, string amount)
        {
            var table = Find(game).transform;
            return Enumerable.Range(0, table.childCount).Select(i => table.GetChild(i))
                .Count(t => t.name == "Token" && t.GetComponent<CanvasGroup>().alpha == 1 && t.Find("TextAmount").GetComponent<Text>().text == amount);
        }
    }
}
