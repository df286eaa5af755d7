// Stand-in for Photon's LoadBalancing Player, Room and RoomOptions: the actors of the room the client is in.
namespace ExitGames.Client.Photon.LoadBalancing
{
    using System.Collections.Generic;

    public class Player
    {
        protected internal Player(string name, int actorID, bool isLocal)
            : this(name, actorID, isLocal, null)
        {
        }

        protected internal Player(string name, int actorID, bool isLocal, Hashtable actorProperties)
        {
            ID = actorID;
            CustomProperties = actorProperties ?? new Hashtable();
        }

        /// <summary> The actor number in the room; -1 outside a room. </summary>
        public int ID { get; internal set; }

        public Hashtable CustomProperties { get; private set; }

        /// <summary> The room the player is in; null outside a room. </summary>
        protected internal Room RoomReference { get; internal set; }

        protected internal LoadBalancingClient LoadBalancingClient { get; internal set; }
    }

    public class Room
    {
        internal Room(string name)
        {
            Name = name;
            Players = new Dictionary<int, Player>();
        }

        public string Name { get; private set; }

        /// <summary> By actor number, the local player included. </summary>
        public Dictionary<int, Player> Players { get; private set; }
    }

    /// <summary> Only CustomRoomProperties reach the server; the other options are kept for the callers. </summary>
    public class RoomOptions
    {
        public bool IsVisible { get; set; }
        public bool IsOpen { get; set; }
        public byte MaxPlayers { get; set; }
        public int PlayerTtl { get; set; }
        public int EmptyRoomTtl { get; set; }
        public bool CheckUserOnJoin { get; set; }
        public Hashtable CustomRoomProperties { get; set; }
        public string[] CustomRoomPropertiesForLobby { get; set; }
    }
}
