// Stand-in for Photon's LoadBalancingClient (with ClientState, LoadBalancingPeer, PhotonEventCode): master server, lobby, then the room on the game server.
namespace ExitGames.Client.Photon.LoadBalancing
{
    using System.Collections.Generic;
    using System.Linq;

    using Assets._10_Scripts.Buisness.Interface;

    public enum ClientState : int
    {
        Uninitialized,
        ConnectingToMasterserver,
        ConnectedToMaster,
        Authenticated,
        JoinedLobby,
        DisconnectingFromMasterserver,
        ConnectingToGameserver,
        ConnectedToGameserver,
        Joining,
        Joined,
        Disconnecting,
        Disconnected,
    }

    public static class PhotonEventCode
    {
        public const byte Join = LoadBalancingCodes.JoinEvent, Leave = LoadBalancingCodes.LeaveEvent;
    }

    /// <summary>
    /// In this stub it adds nothing to PhotonPeer. Photon's LoadBalancingPeer supplies operation
    /// methods such as OpAuthenticate, OpJoinLobby and OpJoinRoom; the client here sends every
    /// operation through OpCustom instead.
    /// </summary>
    public class LoadBalancingPeer : PhotonPeer
    {
    }

    /// <summary>
    /// Connect: master, authenticate, lobby (JoinedLobby). OpJoinOrCreateRoom: the master gives the
    /// game server address, the client moves there, authenticates and joins (Joined). Everything the
    /// network thread receives is handled in Service, on the caller's thread.
    /// </summary>
    public class LoadBalancingClient
    {
        private Player _localPlayer;
        private string _roomName;
        private Hashtable _roomProperties;
        private string _gameServerAddress;

        public LoadBalancingClient()
        {
            loadBalancingPeer = new LoadBalancingPeer();
        }

        public enum ServerConnection : int
        {
            MasterServer,
            GameServer,
        }

        public LoadBalancingPeer loadBalancingPeer { get; private set; }
        public string AppId { get; set; }
        public string AppVersion { get; set; }
        public string NickName { get; set; }
        public string MasterServerAddress { get; set; }

        /// <summary> Its Client is told when the join on the game server answers. </summary>
        public IPartyManager PartyManager { get; set; }

        public ServerConnection Server { get; private set; }
        public ClientState State { get; private set; }
        public Room CurrentRoom { get; private set; }

        /// <summary> Made through CreatePlayer on first use, so after the subclass constructor. </summary>
        public Player LocalPlayer
        {
            get
            {
                if (_localPlayer == null)
                {
                    _localPlayer = NewPlayer(NickName, -1, true, new Hashtable());
                }

                return _localPlayer;
            }
        }

        public virtual bool Connect()
        {
            if (!loadBalancingPeer.Connect(MasterServerAddress))
            {
                return false;
            }

            Server = ServerConnection.MasterServer;
            State = ClientState.ConnectingToMasterserver;
            return true;
        }

        public virtual void Disconnect()
        {
            if (loadBalancingPeer.PeerState != PeerStateValue.Disconnected)
            {
                State = ClientState.Disconnecting;
                loadBalancingPeer.Disconnect();
            }
        }

        /// <summary> Delivers the queued status changes, responses and events. </summary>
        public void Service()
        {
            object message;
            while (loadBalancingPeer.TryTakeMessage(out message))
            {
                if (message is StatusCode)
                {
                    OnStatusChanged((StatusCode)message);
                }
                else if (message is OperationResponse)
                {
                    OnOperationResponse((OperationResponse)message);
                }
                else
                {
                    OnEvent((EventData)message);
                }
            }
        }

        /// <summary> actorNumber is not used; only the options' CustomRoomProperties are sent. </summary>
        public bool OpJoinOrCreateRoom(string roomName, int actorNumber, RoomOptions roomOptions)
        {
            _roomName = roomName;
            _roomProperties = roomOptions == null ? null : roomOptions.CustomRoomProperties;
            if (Server == ServerConnection.GameServer)
            {
                return SendJoin();
            }

            return loadBalancingPeer.OpCustom(LoadBalancingCodes.JoinOrCreateRoom, new Dictionary<byte, object> { { LoadBalancingCodes.RoomName, roomName } }, true);
        }

        /// <summary> Merges the properties into the local copy and sends them to the server. </summary>
        public bool OpSetCustomPropertiesOfActor(int actorNr, Hashtable propertiesToSet)
        {
            Player player;
            if (CurrentRoom == null || !CurrentRoom.Players.TryGetValue(actorNr, out player))
            {
                player = actorNr == LocalPlayer.ID ? LocalPlayer : null;
            }

            if (player != null && player.CustomProperties != propertiesToSet)
            {
                foreach (var pair in (Dictionary<object, object>)propertiesToSet)
                {
                    player.CustomProperties[pair.Key] = pair.Value;
                }
            }

            var parameters = new Dictionary<byte, object> { { LoadBalancingCodes.ActorNr, actorNr }, { LoadBalancingCodes.ActorProperties, propertiesToSet } };
            return loadBalancingPeer.OpCustom(LoadBalancingCodes.SetProperties, parameters, true);
        }

        protected internal bool OpSetPropertiesOfActor(int actorNr, Hashtable actorProperties)
        {
            return OpSetCustomPropertiesOfActor(actorNr, actorProperties);
        }

        protected internal virtual Player CreatePlayer(string actorName, int actorNumber, bool isLocal, Hashtable actorProperties)
        {
            return new Player(actorName, actorNumber, isLocal, actorProperties);
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect)
            {
                State = Server == ServerConnection.MasterServer ? ClientState.ConnectedToMaster : ClientState.ConnectedToGameserver;
                var parameters = new Dictionary<byte, object>
                    {
                        { LoadBalancingCodes.AppId, AppId },
                        { LoadBalancingCodes.AppVersion, AppVersion },
                        { LoadBalancingCodes.NickName, NickName }
                    };
                loadBalancingPeer.OpCustom(LoadBalancingCodes.Authenticate, parameters, true);
            }
            else if (statusCode == StatusCode.Disconnect && State == ClientState.DisconnectingFromMasterserver)
            {
                Server = ServerConnection.GameServer;
                State = ClientState.ConnectingToGameserver;
                loadBalancingPeer.Connect(_gameServerAddress);
            }
            else
            {
                // Every other status ends the connection.
                LeaveRoom();
                State = ClientState.Disconnected;
            }
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.OperationCode)
            {
                case LoadBalancingCodes.Authenticate:
                    if (Server == ServerConnection.MasterServer)
                    {
                        State = ClientState.Authenticated;
                        // This stub always joins the lobby after authenticating on the master,
                        // while Photon's client does so only while AutoJoinLobby is true.
                        loadBalancingPeer.OpCustom(LoadBalancingCodes.JoinLobby, new Dictionary<byte, object>(), true);
                    }
                    else
                    {
                        SendJoin();
                    }

                    break;
                case LoadBalancingCodes.JoinLobby:
                    State = ClientState.JoinedLobby;
                    break;
                case LoadBalancingCodes.JoinOrCreateRoom:
                    if (Server == ServerConnection.MasterServer)
                    {
                        if (operationResponse.ReturnCode == 0)
                        {
                            _gameServerAddress = (string)operationResponse[LoadBalancingCodes.Address];
                            State = ClientState.DisconnectingFromMasterserver;
                            loadBalancingPeer.Disconnect();
                        }

                        break;
                    }

                    LeaveRoom();
                    State = ClientState.ConnectedToGameserver;
                    if (operationResponse.ReturnCode == 0)
                    {
                        LocalPlayer.ID = (int)operationResponse[LoadBalancingCodes.ActorNr];
                        CurrentRoom = new Room(_roomName);
                        UpdatePlayers((int[])operationResponse[LoadBalancingCodes.ActorList]);
                        State = ClientState.Joined;
                    }

                    if (PartyManager != null)
                    {
                        PartyManager.Client.HandleOperationJoinGameServer(operationResponse);
                    }

                    break;
            }
        }

        /// <summary>
        /// Only join and leave events change the room in this stub. Photon's client also applies
        /// property-change events to the players' properties.
        /// </summary>
        public virtual void OnEvent(EventData photonEvent)
        {
            if (CurrentRoom == null)
            {
                return;
            }

            if (photonEvent.Code == PhotonEventCode.Join)
            {
                UpdatePlayers((int[])photonEvent[LoadBalancingCodes.ActorList]);
            }
            else if (photonEvent.Code == PhotonEventCode.Leave)
            {
                RemovePlayer((int)photonEvent[LoadBalancingCodes.ActorNr]);
            }
        }

        private bool SendJoin()
        {
            var parameters = new Dictionary<byte, object>
                {
                    { LoadBalancingCodes.RoomName, _roomName },
                    { LoadBalancingCodes.RoomProperties, _roomProperties }
                };
            if (!loadBalancingPeer.OpCustom(LoadBalancingCodes.JoinOrCreateRoom, parameters, true))
            {
                return false;
            }

            State = ClientState.Joining;
            return true;
        }

        private Player NewPlayer(string actorName, int actorNumber, bool isLocal, Hashtable actorProperties)
        {
            var player = CreatePlayer(actorName, actorNumber, isLocal, actorProperties);
            player.LoadBalancingClient = this;
            return player;
        }

        /// <summary> Makes CurrentRoom.Players hold exactly the given actors. </summary>
        private void UpdatePlayers(int[] actors)
        {
            foreach (var actorNr in CurrentRoom.Players.Keys.Except(actors).ToList())
            {
                RemovePlayer(actorNr);
            }

            foreach (var actorNr in actors.Where(actorNr => !CurrentRoom.Players.ContainsKey(actorNr)))
            {
                // In this stub every other actor gets an empty name and an empty property table.
                // Photon's client reads the newcomer's properties from the join event.
                var player = actorNr == LocalPlayer.ID ? LocalPlayer : NewPlayer(string.Empty, actorNr, false, new Hashtable());
                player.RoomReference = CurrentRoom;
                CurrentRoom.Players.Add(actorNr, player);
            }
        }

        private void RemovePlayer(int actorNr)
        {
            Player player;
            if (CurrentRoom.Players.TryGetValue(actorNr, out player) && player != LocalPlayer)
            {
                player.RoomReference = null;
                CurrentRoom.Players.Remove(actorNr);
            }
        }

        private void LeaveRoom()
        {
            if (CurrentRoom != null)
            {
                foreach (var player in CurrentRoom.Players.Values)
                {
                    player.RoomReference = null;
                }

                CurrentRoom = null;
                LocalPlayer.ID = -1;
            }
        }
    }
}
