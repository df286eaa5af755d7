/*
 * Pins down when two CustomGameProperties count as equal. A standard game matches on BindID alone.
 * A sit-and-go matches on CaveId and TournamentStarted. A private game, a full game, games of
 * different types and games of type Unknow do not match. Each test builds games through the two
 * helpers, changes fields that should or should not matter, and checks GetHashCode beside Equals
 * so hash-based lookups agree with it.
 */
namespace Tests
{
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using Xunit;

    /// <summary> Matchmaking compares the wanted game with the open ones through Equals and GetHashCode. </summary>
    public class CustomGamePropertiesTests
    {
        private static CustomGameProperties Standard(int bindId)
        {
            return new CustomGameProperties { GameType = GameType.Standard, BindID = bindId };
        }

        private static CustomGameProperties SitAndGo(int caveId, bool started)
        {
            return new CustomGameProperties { GameType = GameType.Tounament, CaveId = caveId, TournamentStarted = started };
        }

        [Fact]
        public void StandardGamesMatchByStakeOnly()
        {
            var wanted = Standard(2);
            var open = Standard(2);
            // CaveId and the player list are set only on the open game, to show a standard game's
            // comparison leaves them out.
            open.CaveId = 5;
            open.PokerPlayers.Add(42);
            Assert.Equal(wanted, open);
            Assert.Equal(wanted.GetHashCode(), open.GetHashCode());
            Assert.NotEqual(wanted, Standard(3));
        }

        [Fact]
        public void SitAndGoMatchesByBuyInAndStartedFlag()
        {
            var wanted = SitAndGo(1, false);
            var open = SitAndGo(1, false);
            // BindID is changed only on the open game, so it must not count for a sit-and-go.
            open.BindID = 9;
            Assert.Equal(wanted, open);
            Assert.Equal(wanted.GetHashCode(), open.GetHashCode());
            Assert.NotEqual(wanted, SitAndGo(2, false));
            Assert.NotEqual(wanted, SitAndGo(1, true));
        }

        [Fact]
        public void PrivateFullOrOtherTypeNeverMatch()
        {
            var privateGame = Standard(2);
            privateGame.Private = true;
            var fullGame = Standard(2);
            fullGame.GameFull = true;
            Assert.NotEqual(Standard(2), privateGame);
            Assert.NotEqual(Standard(2), fullGame);
            // Casting one side to object lets Assert.NotEqual compare a standard game with a
            // sit-and-go through Equals(object).
            Assert.NotEqual(Standard(0), (object)SitAndGo(0, false));
            // Two identical Unknow games still differ, so a game of that type never matches
            // anything.
            Assert.NotEqual(new CustomGameProperties { GameType = GameType.Unknow }, new CustomGameProperties { GameType = GameType.Unknow });
        }
    }
}
