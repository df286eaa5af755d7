/*
 * Serializable per-player table state. The Position setter couples seat and Status. A player
 * constructed with an actor number starts seatless, as a watcher, with both card bytes at 255.
 */
using System;
using ClientServerCommuns.Enums;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class BasePlayer
    {
        public long GameAmount { get; set; }

        public ActivePlayerStatus Status { get; set; }

        private short _position = -1;
        public short Position
        {
            get
            {
                return _position;
            }
            // Storing -1 forces Status to Watcher. Any other value leaves Status unchanged, so a
            // caller that seats a player must set Status separately.
            set
            {
                _position = value;
                if (value == -1 )
                {
                    Status = ActivePlayerStatus.Watcher;
                }
            }
        }

        public long GlobalAmount { get; set; }
        public long OnTableAmount { get; set; }
        public int ActorNr { get; set; }
        public long WinAmount { get; set; }
		
		/// <summary>
		/// Indique le montant engagé par user dans un PokerGame
		/// </summary>
		public long PlayedAmount { get; set;}
        public string FacebookId { get; set; }

        public byte Card1 { get; set; }
        public byte Card2 { get; set; }

        public BasePlayer(int actorNr)
        {
            // The Position setter already sets Watcher here; the next line sets it again
            // explicitly.
            Position = -1;
            Status = ActivePlayerStatus.Watcher;
            ActorNr = actorNr;
            Card1 = 255;
            Card2 = 255;
        }
	}
}
