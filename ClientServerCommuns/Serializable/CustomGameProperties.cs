/*
 * Serializable room-matching criteria, with value equality for use as a dictionary key or in
 * comparisons. Equals and GetHashCode both branch on GameType and hash the same fields that decide
 * equality. That keeps equal instances hashing alike. With AllowSamePlayerMultipleTimeInRoom true,
 * PokerPlayers plays no part in either method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommuns.Constant;
using ClientServerCommuns.Enums;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class CustomGameProperties
    {
        #region Equals
		/// <summary>
		/// GameType, GameFull and Private must match first. After that, a Standard pair also needs
		/// the same BindID. A Tournament pair needs the same CaveId and TournamentStarted. Example:
		/// two Standard instances with BindID 3 and matching flags are equal, while two Tournament
		/// instances on cave 7, one started and one not, are not. Two distinct Unknow instances are
		/// never equal.
		/// </summary>
		protected bool Equals(CustomGameProperties other)
        {
            if (other.GameType != GameType)
                return false;
            if (other.GameFull != GameFull)
                return false;
            if (other.Private != Private)
                return false;
            // This player-overlap block runs only when the flag is false. As shown, the flag is
            // true, so it is skipped.
            if (!PhoenixPokerConst.AllowSamePlayerMultipleTimeInRoom )
            { 
                if (other.PokerPlayers != null && PokerPlayers != null)
                {
                    if (other.PokerPlayers.Any(otherPlayerPokerId => PokerPlayers.Any(pokerId => pokerId == otherPlayerPokerId)))
                        return false;
                }
                else if (  ( other.PokerPlayers == null && PokerPlayers != null) || (other.PokerPlayers != null && PokerPlayers == null))
                {
                    return false;
                }
            }

		    var matchStandardGame = other.GameType == GameType.Standard && other.BindID == BindID;
            var matchTournament = other.GameType == GameType.Tounament && other.CaveId == CaveId && other.TournamentStarted == TournamentStarted;
		    return matchStandardGame || matchTournament;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type check means a subclass instance never equals a base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((CustomGameProperties) obj);
        }

        public override int GetHashCode()
        {
            //http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
            //http://stackoverflow.com/questions/892618/create-The-best-hashcode-for-a-list-of-strings
            
            int hashCode = (byte) GameType;

            // For Unknow, neither case runs and the hash stays 2, the enum's byte value.
            switch (GameType)
            {
                case GameType.Standard:
                    // Example for Standard with BindID 5, Private false and GameFull false:
                    // 0*397^5 = 5, then 5*397 = 1985 ^ 0 = 1985, then 1985*397 = 788045 ^ 0 =
                    // 788045. Overflow wraps silently in the default unchecked context.
                    hashCode = (hashCode*397) ^ BindID;
                    hashCode = (hashCode*397) ^ Private.GetHashCode();
                    hashCode = (hashCode*397) ^ GameFull.GetHashCode();
                    if ( PokerPlayers != null && !PhoenixPokerConst.AllowSamePlayerMultipleTimeInRoom )
                        hashCode = (hashCode*397) ^ PokerPlayers.GetHashCode();
                    break;
                case GameType.Tounament:
                    hashCode = (hashCode * 397) ^ CaveId;
                    hashCode = (hashCode * 397) ^ Private.GetHashCode();
                    hashCode = (hashCode * 397) ^ TournamentStarted.GetHashCode();
                    hashCode = (hashCode * 397) ^ GameFull.GetHashCode();
                    if ( PokerPlayers != null && !PhoenixPokerConst.AllowSamePlayerMultipleTimeInRoom)
                        hashCode = (hashCode*397) ^ PokerPlayers.GetHashCode();
                    break;
            }
            
            return hashCode;
        }

        #endregion
        #region Properties

        public int BindID { get; set; }
        public GameType GameType { get; set; }
        public int CaveId { get; set; }
        public bool TournamentStarted { get; set; }
        public bool Private { get; set; }
        public bool GameFull { get; set; }
        public List<long> PokerPlayers { get; set; }

        /// <summary>
        /// PokerPlayers starts as an empty list, though the public setter can later assign null.
        /// </summary>
        public CustomGameProperties()
        {
            PokerPlayers = new List<long>();
        }
        #endregion
    }
}
