// Stand-in for the Photon server (master and game server of the LoadBalancing application) on 127.0.0.1.
namespace PokerServer.Net
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    using ClientServerCommuns;
    using ClientServerCommuns.Code;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using ExitGames.Client.Photon;

    /// <summary>
    /// Answers the LoadBalancing operations itself (authenticate, lobby, join-or-create room, actor
    /// properties) and hands every other operation to the handler. One thread per listener and per
    /// peer; every handler call and every change of rooms holds Sync.
    /// </summary>
    public sealed class PhotonServer
    {
        private readonly IPokerHandler _handler;
        private readonly Dictionary<string, GameRoom> _rooms = new Dictionary<string, GameRoom>();
        private readonly List<ServerPeer> _peers = new List<ServerPeer>();
        private TcpListener _master;
        private TcpListener _game;
        private bool _stopped;

        static PhotonServer()
        {
            // The same types and codes as the client's Client static constructor.
            PhotonPeer.RegisterType(typeof(BasePlayer), (byte)CustomTypeCode.ActivePlayer, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(BaseGame), (byte)CustomTypeCode.BaseGame, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(Winners), (byte)CustomTypeCode.Winners, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(PlayersCards), (byte)CustomTypeCode.PlayersCards, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(CustomGameProperties), (byte)CustomTypeCode.GameProperties, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(PlayerProperties), (byte)CustomTypeCode.PlayerProperties, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(PlayersProperties), (byte)CustomTypeCode.PlayersProperties, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(PokerVirtualCurrencyPack), (byte)CustomTypeCode.PokerVirtualCurrencyPack, Serializer.Serialize, Serializer.Deserialize);
            PhotonPeer.RegisterType(typeof(Currency), (byte)CustomTypeCode.Currency, Serializer.Serialize, Serializer.Deserialize);
        }

        public PhotonServer(IPokerHandler handler)
        {
            _handler = handler;
            Sync = new object();
        }

        public int MasterPort { get; private set; }
        public int GamePort { get; private set; }

        /// <summary> Every handler call is made holding this lock; timers of the poker logic take it too. </summary>
        public object Sync { get; private set; }

        /// <summary> Listens on 127.0.0.1; a port of 0 takes a free one (see MasterPort and GamePort). </summary>
        public void Start(int masterPort, int gamePort)
        {
            _master = Listen(masterPort, false);
            _game = Listen(gamePort, true);
            MasterPort = ((IPEndPoint)_master.LocalEndpoint).Port;
            GamePort = ((IPEndPoint)_game.LocalEndpoint).Port;
        }

        public void Stop()
        {
            lock (Sync)
            {
                _stopped = true;
                _master.Stop();
                _game.Stop();
                foreach (var peer in _peers)
                {
                    peer.Close();
                }
            }
        }

        private TcpListener Listen(int port, bool isGameServer)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Start(() =>
                {
                    while (true)
                    {
                        TcpClient tcp;
                        try
                        {
                            tcp = listener.AcceptTcpClient();
                        }
                        catch (Exception)
                        {
                            return;
                        }

                        tcp.NoDelay = true;
                        var peer = new ServerPeer(tcp, isGameServer);
                        lock (Sync)
                        {
                            _peers.Add(peer);
                        }

                        Start(() => Serve(peer));
                    }
                });
            return listener;
        }

        private static void Start(ThreadStart run)
        {
            new Thread(run) { IsBackground = true, Name = "PhotonServer" }.Start();
        }

        private void Serve(ServerPeer peer)
        {
            try
            {
                OperationRequest request;
                while ((request = (OperationRequest)Protocol.Read(peer.Stream)) != null)
                {
                    lock (Sync)
                    {
                        if (_stopped)
                        {
                            break;
                        }

                        try
                        {
                            Handle(peer, request);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("PhotonServer: operation {0} failed: {1}", request.OperationCode, e);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }

            lock (Sync)
            {
                peer.Close();
                _peers.Remove(peer);
                if (_stopped)
                {
                    return;
                }

                try
                {
                    if (peer.Room != null)
                    {
                        Leave(peer);
                    }
                    else
                    {
                        _handler.OnLeft(peer, null);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("PhotonServer: leave failed: {0}", e);
                }
            }
        }

        private void Handle(ServerPeer peer, OperationRequest request)
        {
            switch (request.OperationCode)
            {
                case LoadBalancingCodes.Authenticate:
                case LoadBalancingCodes.JoinLobby:
                // In this stub SetProperties only answers success; the Photon server also stores
                // the properties and sends a PropertiesChanged event to the room.
                case LoadBalancingCodes.SetProperties:
                    peer.SendResponse(request.OperationCode, 0, new Dictionary<byte, object>());
                    break;
                case LoadBalancingCodes.JoinOrCreateRoom:
                    if (peer.IsGameServer)
                    {
                        Join(peer, (string)request.Parameters[LoadBalancingCodes.RoomName], request.Parameters[LoadBalancingCodes.RoomProperties] as Hashtable);
                    }
                    else
                    {
                        var parameters = new Dictionary<byte, object>
                            {
                                { LoadBalancingCodes.Address, "127.0.0.1:" + GamePort },
                                { LoadBalancingCodes.RoomName, request.Parameters[LoadBalancingCodes.RoomName] }
                            };
                        peer.SendResponse(request.OperationCode, 0, parameters);
                    }

                    break;
                default:
                    _handler.OnOperation(peer, request);
                    break;
            }
        }

        /// <summary> Joins the room of that name, made with these properties when it does not exist. </summary>
        private void Join(ServerPeer peer, string roomName, Hashtable properties)
        {
            if (peer.Room != null)
            {
                Leave(peer);
            }

            GameRoom room;
            if (!_rooms.TryGetValue(roomName, out room))
            {
                room = new GameRoom(roomName, properties);
                _rooms.Add(roomName, room);
            }

            int actorNr = ++room.LastActorNr;
            room.PeersByActor.Add(actorNr, peer);
            peer.Room = room;
            peer.ActorNr = actorNr;
            var actors = room.Peers.Keys.ToArray();
            // This stub's join response holds only the actor number and actor list; Photon's also
            // carries the room and actor properties.
            var response = new Dictionary<byte, object> { { LoadBalancingCodes.ActorNr, actorNr }, { LoadBalancingCodes.ActorList, actors } };
            peer.SendResponse(LoadBalancingCodes.JoinOrCreateRoom, 0, response);
            var joinEvent = new Dictionary<byte, object>
                {
                    { LoadBalancingCodes.ActorNr, actorNr },
                    { LoadBalancingCodes.ActorList, actors },
                    { (byte)PokerEventParameterCode.UserId, actorNr }
                };
            foreach (var other in room.Peers.Values)
            {
                other.SendEvent(LoadBalancingCodes.JoinEvent, joinEvent);
            }

            _handler.OnJoinedRoom(peer, room);
        }

        /// <summary> Removes the peer from its room, tells the others, then the handler; an empty room is dropped. </summary>
        private void Leave(ServerPeer peer)
        {
            var room = peer.Room;
            room.PeersByActor.Remove(peer.ActorNr);
            var leaveEvent = new Dictionary<byte, object>
                {
                    { LoadBalancingCodes.ActorNr, peer.ActorNr },
                    { (byte)PokerEventParameterCode.UserId, peer.ActorNr }
                };
            foreach (var other in room.Peers.Values)
            {
                other.SendEvent(LoadBalancingCodes.LeaveEvent, leaveEvent);
            }

            _handler.OnLeft(peer, room);
            peer.Room = null;
            peer.ActorNr = 0;
            if (room.Peers.Count == 0)
            {
                _rooms.Remove(room.Name);
            }
        }
    }
}
