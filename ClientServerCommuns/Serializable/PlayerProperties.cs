/*
 * Serializable player profile: identity, chip total, level and experience, best-hand cards with a
 * description, and hand statistics.
 */
using System;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class PlayerProperties
    {
        public string FirstName { get; set; }
        public int AvatarID { get; set; }
        public long PokerUserId { get; set; }
        public string FacebookId { get; set; }
        public long GlobalAmount { get; set; }
        public bool NameChanged { get; set; }
        public int Level { get; set; }
        public long Xp { get; set; }
        public long NextLevelXp { get; set; }
        public uint[] Cards { get; set; }
        public string HandDescription { get; set; }
        /// <summary>
        /// These three are public fields, not properties.
        /// </summary>
        public long NbPlayedHand;
        public long NbWinnedHand;
        public long MaxPot;

        public PlayerProperties()
        {
            // Cards is never null on a new instance and holds five zeros.
            Cards = new uint[5];
        }
    }
}
