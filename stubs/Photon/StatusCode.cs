// Stand-in for Photon's ExitGames.Client.Photon.StatusCode and PeerStateValue: connection states reported by PhotonPeer.
namespace ExitGames.Client.Photon
{
    public enum StatusCode : int
    {
        SecurityExceptionOnConnect = 1022,
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        Exception = 1026,
        ExceptionOnReceive = 1039,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
    }

    public enum PeerStateValue : byte
    {
        /// <summary>
        /// Lacks Photon's InitializingApplication state.
        /// </summary>
        Disconnected = 0,
        Connecting = 1,
        Connected = 3,
        Disconnecting = 4,
    }
}
