// Stand-in for the Photon server SDK's application callbacks: what the poker logic gets from the network layer.
namespace PokerServer.Net
{
    using ExitGames.Client.Photon;

    /// <summary> Every call is made holding PhotonServer.Sync. </summary>
    public interface IPokerHandler
    {
        /// <summary> Every operation the LoadBalancing layer does not handle itself (the poker operations), on master and game server. </summary>
        void OnOperation(ServerPeer peer, OperationRequest request);

        /// <summary> After the join response and the Join event (255) went out. </summary>
        void OnJoinedRoom(ServerPeer peer, GameRoom room);

        /// <summary>
        /// The peer left the room or disconnected; room is null when it was in none. The peer is no
        /// longer in room.Peers (the Leave event went out), but its ActorNr and Room still hold the old values.
        /// </summary>
        void OnLeft(ServerPeer peer, GameRoom room);
    }
}
