// Stand-in for the Photon server SDK's client peer and room (ServerPeer, GameRoom): one TCP client of the stand-in server, and a room of actors.
namespace PokerServer.Net
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;

    using ExitGames.Client.Photon;

    public sealed class ServerPeer
    {
        private readonly TcpClient _tcp;
        private readonly NetworkStream _stream;

        internal ServerPeer(TcpClient tcp, bool isGameServer)
        {
            _tcp = tcp;
            _stream = tcp.GetStream();
            IsGameServer = isGameServer;
        }

        /// <summary> Its actor number in Room, 0 outside a room. </summary>
        public int ActorNr { get; internal set; }

        public bool IsGameServer { get; private set; }

        public GameRoom Room { get; internal set; }

        /// <summary> Free for the poker logic. </summary>
        public object State { get; set; }

        internal NetworkStream Stream
        {
            get { return _stream; }
        }

        public void SendResponse(byte operationCode, short returnCode, Dictionary<byte, object> parameters, string debugMessage = null)
        {
            Send(new OperationResponse { OperationCode = operationCode, ReturnCode = returnCode, DebugMessage = debugMessage, Parameters = parameters });
        }

        public void SendEvent(byte code, Dictionary<byte, object> parameters)
        {
            Send(new EventData { Code = code, Parameters = parameters });
        }

        /// <summary> A peer that cannot be written to is closed; its reading thread then lets it leave. </summary>
        private void Send(object message)
        {
            var frame = Protocol.Encode(message);
            try
            {
                lock (_stream)
                {
                    _stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        internal void Close()
        {
            _tcp.Close();
        }
    }

    public sealed class GameRoom
    {
        private readonly Dictionary<int, ServerPeer> _peers = new Dictionary<int, ServerPeer>();

        internal GameRoom(string name, Hashtable customProperties)
        {
            Name = name;
            CustomProperties = customProperties ?? new Hashtable();
        }

        public string Name { get; private set; }

        /// <summary> By actor number; changed only holding PhotonServer.Sync. </summary>
        public IReadOnlyDictionary<int, ServerPeer> Peers
        {
            get { return _peers; }
        }

        /// <summary> The custom room properties sent by the client that created the room. </summary>
        public Hashtable CustomProperties { get; private set; }

        /// <summary> Free for the poker logic. </summary>
        public object State { get; set; }

        internal int LastActorNr { get; set; }

        internal Dictionary<int, ServerPeer> PeersByActor
        {
            get { return _peers; }
        }
    }
}
