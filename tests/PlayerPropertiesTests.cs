/*
 * Checks that the global party manager and every table's party manager end up holding one shared
 * PlayerProperties object. The second test sets objects by hand and calls PropagatePlayerProperty
 * to see which table's properties spread, going by Xp.
 */
namespace Tests
{
    using System.Linq;

    using Assets._10_Scripts.Buisness;
    using Assets._10_Scripts.Buisness.Interface;

    using ClientServerCommuns.Serializable;

    using Xunit;

    using static Harness;

    public class PlayerPropertiesTests
    {
        /// <summary>
        /// Tables come first and the global manager last, so Skip(1) drops table 0 alone.
        /// </summary>
        private static IPartyManager[] Everyone
        {
            get { return ApplicationManager.Instance.PartysManagers.Concat(new[] { ApplicationManager.Instance.GlobalPartyManager }).ToArray(); }
        }

        [Fact]
        public void PropertiesArrivingAtATableReachEveryTable()
        {
            StartAsGuest();
            var global = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer;
            var start = global.PlayerProperties.GlobalAmount;
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");

            // The buy-in taken by the server comes back in the table's properties only.
            Until(() => global.PlayerProperties.GlobalAmount < start);
            var tableProperties = ApplicationManager.Instance.PartysManagers[0].PokerPlayer.PlayerProperties;
            // Assert.Same compares references, so equal values held in separate objects would fail
            // here.
            Assert.All(Everyone, party => Assert.Same(tableProperties, party.PokerPlayer.PlayerProperties));
        }

        [Fact]
        public void TheTableWithTheMostXpWinsEqualXpIncluded()
        {
            Start();
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            var manager = ApplicationManager.Instance;
            var held = manager.GlobalPartyManager.PokerPlayer.PlayerProperties = new PlayerProperties { Xp = 10 };
            manager.PartysManagers[0].PokerPlayer.PlayerProperties = new PlayerProperties { Xp = 9 };
            // Table 0's Xp 9 is below the held 10, so nothing spreads: every other manager keeps
            // its own object and the global one keeps held.
            manager.PropagatePlayerProperty(manager.PartysManagers[0]);
            Assert.All(Everyone.Skip(1), party => Assert.NotSame(manager.PartysManagers[0].PokerPlayer.PlayerProperties, party.PokerPlayer.PlayerProperties));
            Assert.Same(held, manager.GlobalPartyManager.PokerPlayer.PlayerProperties);

            // Xp 10 ties the held value and 11 exceeds it; in both cases table 2's object reaches
            // every manager, so a tie is won by the incoming table.
            foreach (var xp in new[] { 10, 11 })
            {
                var incoming = manager.PartysManagers[2].PokerPlayer.PlayerProperties = new PlayerProperties { Xp = xp };
                manager.PropagatePlayerProperty(manager.PartysManagers[2]);
                Assert.All(Everyone, party => Assert.Same(incoming, party.PokerPlayer.PlayerProperties));
            }
        }
    }
}
