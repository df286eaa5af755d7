// Stand-in for the codes of Photon's LoadBalancing protocol, shared by the LoadBalancing client and the stand-in server.
namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Operations 220..230 and parameters 220..254 (clear of the poker codes; 232, 233 and 235 are
    /// left to the poker parameters). Join and leave events keep Photon's codes 255 and 254.
    /// </summary>
    public static class LoadBalancingCodes
    {
        // Operations
        public const byte Authenticate = 230;
        public const byte JoinLobby = 229;
        /// <summary> On the master: answers Address (the game server); on the game server: joins or creates RoomName. </summary>
        public const byte JoinOrCreateRoom = 226;
        public const byte SetProperties = 224;

        // Events
        public const byte JoinEvent = 255;
        public const byte LeaveEvent = 254;

        // Parameters
        public const byte AppId = 220;
        public const byte AppVersion = 221;
        public const byte NickName = 222;
        public const byte RoomName = 223;
        /// <summary> Hashtable: the room's custom properties. </summary>
        public const byte RoomProperties = 224;
        /// <summary> Hashtable: an actor's properties. </summary>
        public const byte ActorProperties = 225;
        /// <summary> string "host:port". </summary>
        public const byte Address = 230;
        /// <summary> int[]: the actor numbers in the room. </summary>
        public const byte ActorList = 252;
        /// <summary> int: the actor joined, left, or whose properties are set. </summary>
        public const byte ActorNr = 254;
    }
}
