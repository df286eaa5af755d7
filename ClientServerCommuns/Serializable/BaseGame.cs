/*
 * Serializable snapshot of a table: current bet, remaining time, button and blind positions, the
 * chips on the table, five shared card bytes, tournament state and a short link.
 */
using System;
using ClientServerCommuns.Constant;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class BaseGame
    {
        public long CurrentBet { get; set; }
        public int RemanigTime { get; set; }
        public short ButtonPosition { get; set; }
        public short LittleBindPosition { get; set; }
        public short BigBindPosition { get; set; }
        public long BigBind { get; set; }
        public short CurrentPlayingPosition { get; set; }
        public long AmountOnTheTable { get; set; }

        public byte Card0 { get; set; }
        public byte Card1 { get; set; }
        public byte Card2 { get; set; }
        public byte Card3 { get; set; }
        public byte Card4 { get; set; }

        public bool TournamentStarted { get; set; }

        public string ShortLink { get; set; }

        /// <summary>
        /// Each card byte starts at 255 rather than 0, so 0 is never a default card value.
        /// </summary>
        public BaseGame()
        {
            Card0 = 255;
            Card1 = 255;
            Card2 = 255;
            Card3 = 255;
            Card4 = 255;
        }
    }
}
