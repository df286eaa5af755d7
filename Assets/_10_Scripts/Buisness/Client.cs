/*
 * Extends the Photon LoadBalancingClient to run a poker client. It sends custom operations through
 * loadBalancingPeer and routes the server's operation responses and events, by code, to handlers
 * that update RoomManager, PartyManager, the local PokerPlayer, the store inventory and the UI.
 * Login starts when the connection to the master reaches Connect: AutoLogin first asks for the
 * last login mode, then LoginAction picks a login path, and a Guest login calls OpLoginMaster.
 * Joining a game goes from OpFindGame, or a JoinOrCreateGame event, to OpJoinOrCreateRoom and then
 * to the login on the game server. OpSetPosition leaves state in fields that the SetPosition
 * response handler reads later.
 */
namespace Assets._10_Scripts.Buisness
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Scripts.Enums;
    using Assets.Scripts.Party;
    using Assets.Scripts.Sound;
    using Assets.Scripts.Utils;

    using ClientServerCommuns;
    using ClientServerCommuns.Code;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using ExitGames.Client.Photon;
    using ExitGames.Client.Photon.LoadBalancing;

    using I2.Loc;

    using Soomla.Store;

    using UnityEngine;
    using Assets._10_Scripts.Room;
    using Assets._10_Scripts.Buisness.Interface;

    using Hashtable = ExitGames.Client.Photon.Hashtable;

    public class Client : LoadBalancingClient
    {
        #region Constructors and Destructors
        /// <summary>
        /// Registers the custom serializable types with PhotonPeer once, before the first use of
        /// Client, so they can travel as operation and event parameters. Each type gets a byte code
        /// from CustomTypeCode and uses Serializer in both directions; the other end must decode
        /// with the same codes. BasePlayer is registered under the ActivePlayer code.
        /// </summary>
        static Client()
        {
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

        /// <summary>
        /// Stores the managers and the connection settings that Connect uses. AutoLogin starts as
        /// true, so the first Connect to the master asks for the last login mode before logging in.
        /// </summary>
        public Client(IPartyManager partyManager, RoomManager roomManager)
        {
            // Goes through the property setter below, so base.PartyManager receives the same
            // manager.
            PartyManager = partyManager;
            RoomManager = roomManager;
            MasterServerAddress = "192.168.56.1:5055";
            AppId = "Poker";
            AppVersion = "1.0";
            NickName = "unityPlayer";
            AutoLogin = true;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Hides the base PartyManager. The setter writes both the field and the base property so
        /// base-typed code and this class see the same object; OpFindGame reads base.PartyManager,
        /// which relies on this.
        /// </summary>
        public new IPartyManager PartyManager
        {
            get { return _partyManager; }
            set
            {
                _partyManager = value;
                base.PartyManager = value;
            }
        }

        /// <summary>
        /// Read in OnStatusChanged when a master connection completes: true asks the server for the
        /// last login mode, false goes straight to LoginAction.
        /// </summary>
        public bool AutoLogin { get; set; }

        /// <summary> Returns the type of server the client is connected to. </summary>
        public ServerType IsConnectTo
        {
            get
            {
                // Any server other than the master counts as Game here, and the LoginPlayer
                // response is only handled on Game.
                if (Server == ServerConnection.MasterServer)
                {
                    return ServerType.Master;
                }
                else
                {
                    return ServerType.Game;
                }
            }
        }

        /// <summary> Local player. </summary>
        public PokerPlayer Player
        {
            get
            {
                // Same object as LocalPlayer; both names are used across the handlers.
                return LocalPlayer;
            }
        }

        /// <summary> Serveur renvoi une erreur. </summary>
        public bool IsOnError { get; set; }

        /// <summary>
        /// Given to every PokerPlayer made in CreatePlayer and filled by the login and room-status
        /// handlers.
        /// </summary>
        public RoomManager RoomManager { get; set; }
        #endregion

        #region Methods
        // Create a our Player when needed.
        protected internal override ExitGames.Client.Photon.LoadBalancing.Player CreatePlayer(
            string actorName,
            int actorNumber,
            bool isLocal,
            Hashtable actorProperties)
        {
            // The base client calls this for every player object it needs, local or remote, so
            // every entry in CurrentRoom.Players is a PokerPlayer. The casts in LocalPlayer,
            // HandleWinEvent and HandleStartHandEvent depend on this. The manager passed is the
            // value of the field at creation time.
            return new PokerPlayer(actorName, actorNumber, isLocal, actorProperties, this.RoomManager, _partyManager);
        }

        public override void OnOperationResponse(OperationResponse operationResponse)
        {
            // The base runs first, so its connection state, including Server, which IsConnectTo
            // reads, is current before the custom handlers act.
            base.OnOperationResponse(operationResponse);

            // If building the full text of the response throws, only the operation code, return
            // code and debug message are logged.
            try
            {
                KGFDebug.LogInfo(operationResponse.ToStringFull(), KGFCategories.Photon);
            }
            catch (Exception)
            {
                KGFDebug.LogInfo(
                    string.Format(
                        "Op={0}, ReturnCode={1},DebugMessage={2}",
                        operationResponse.OperationCode,
                        operationResponse.ReturnCode,
                        operationResponse.DebugMessage),
                    KGFCategories.Photon);
            }

            // Routes custom operation codes to their handlers. Any code not listed is left to the
            // base class alone.
            switch (operationResponse.OperationCode)
            {
                case (byte)OperationCode.GetLastLoginMode:
                    HandleGetLastLoginMode(operationResponse);
                    break;
                case (byte)OperationCode.Login:
                    HandleLoginMaster(operationResponse);
                    break;
                case (byte)OperationCode.LoginPlayer:
                    // A LoginPlayer response that arrives while on the master is ignored.
                    if (IsConnectTo == ServerType.Game)
                    {
                        HandleLoginGame(operationResponse);
                    }

                    break;
                case (byte)OperationCode.GetListBinds:
                    HandleGetListBinds(operationResponse);
                    break;
                case (byte)OperationCode.GetStore:
                    HandleGetStore(operationResponse);
                    break;
                case (byte)OperationCode.JoinGame:
                    HandleOperationFindGame(operationResponse);
                    break;
                case (byte)OperationCode.SetPosition:
                    HandleOperationSetPosition(operationResponse);
                    break;
            }
        }

        /// <summary>
        /// Applies the chip change prepared by OpSetPosition. An InsuffisanteAmount code reports
        /// insufficient funds; it and any other error change no inventory. Only Ok gives back or
        /// takes _gameAmount. The callback always gets false, whatever the outcome.
        /// </summary>
        private void HandleOperationSetPosition(OperationResponse operationResponse)
        {
            // Trap Money is need
            if (operationResponse.ReturnCode == (short)PokerErrorCode.InsuffisanteAmount)
            {
                // This path changes no chips in the store inventory.
                RoomManager.InsufisantAmount();
            }
            else if (operationResponse.ReturnCode == (short)PokerErrorCode.Ok)
            {
                // Refundable player.
                if (_wantGetUp)
                {
                    // _wantGetUp and _gameAmount come from the most recent OpSetPosition call.
                    // Standing up in a Standard game gives back the chips that
                    // CalcSetPositionAmount read from the player's GameAmount.
                    StoreInventory.GiveItem(CurrencyConst.Chip, _gameAmount);
                }
                else
                {
                    // Deducted the amount invested in the game.
                    StoreInventory.TakeItem(CurrencyConst.Chip, _gameAmount);
                }
            }
            // The callback set by the last OpSetPosition call runs on every response code, after
            // the inventory change.
            if (_callBackOpSetPosition != null)
            {
                _callBackOpSetPosition(false);
            }
        }

        /// <summary> Handle when we receive the response of JoinGameServer </summary>
        /// <param name="operationResponse">
        /// The operation response.
        /// </param>
        public void HandleOperationJoinGameServer(OperationResponse operationResponse)
        {
            // Any non-zero return code counts as failure here: the error is logged and the party
            // manager is told, and nothing more happens.
            if (operationResponse.ReturnCode != 0)
            {
                OperationError(operationResponse);
                PartyManager.OnConnectError(false);
                return;
            }

            KGFDebug.LogInfo("HandleOperationJoinGameServer OK ", KGFCategories.Photon);

            // Login the Player
            OpLoginOnGame();

            // Pushes the local player's custom properties to the room under its own actor ID.
            OpSetCustomPropertiesOfActor(LocalPlayer.ID, LocalPlayer.CustomProperties);

            // Initialize PokerPlayer.properties
            LocalPlayer.PlayerProperties = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties;
        }

        private void HandleLoginGame(OperationResponse operationResponse)
        {
            PokerPlayer appUser = LocalPlayer;
            // On success the logged-in mode is set to the login mode stored earlier, and the error
            // flag is cleared before the room snapshot is loaded.
            if (operationResponse.ReturnCode == (short)PokerErrorCode.Ok)
            {
                appUser.IsLogInMode = appUser.LoginMode;
                KGFDebug.LogInfo("Log on game", KGFCategories.PartyLogique);
                IsOnError = false;

                // The players arrive as object[]. Cast<BasePlayer> converts each element and
                // throws InvalidCastException if an element is not a BasePlayer.
                var basePlayersArray = (object[])operationResponse.Parameters[(byte)PokerEventParameterCode.BasePlayers];

                RoomManager.BasePlayers = basePlayersArray.Cast<BasePlayer>().ToList();

                RoomManager.BaseGame = (BaseGame)operationResponse.Parameters[(byte)PokerEventParameterCode.BaseGame];

                PartyManager.GameProperty = (CustomGameProperties)operationResponse.Parameters[(byte)PokerEventParameterCode.CustomGameProperty];

                // Refreshes every player and the party UI from the snapshot just loaded.
                UpdateGameUI();
            }
            else
            {
                // Shows a localized box with an OK button, then goes on through the same failure
                // path as any other error code.
                if (operationResponse.ReturnCode == (short)PokerErrorCode.PlayerAlreradyInRoom)
                {
                    var message = ScriptLocalization.Get(I2TranslationConst.PlayerAlreadyInRoom);
                    MessageBox.Show(message, null, null, MessageBoxButtons.OK);
                }

                appUser.IsLogInMode = LoginMode.NotLogged;

                OperationError(operationResponse);
                PartyManager.OnConnectError(false);
            }
        }

        private void HandleOperationFindGame(OperationResponse operationResponse)
        {
            // NoMatchFound is not treated as an error. The client waits, and a later
            // JoinOrCreateGame event brings the room to join.
            if (operationResponse.ReturnCode == (short)PokerErrorCode.NoMatchFound)
            {
                KGFDebug.LogInfo("HandleOperationFindGame WaitForRoomInWaitEvent", KGFCategories.PartyLogique);
                return;
            }

            // Any other non-zero code is an error. Only code 0 goes on to the join.
            if (operationResponse.ReturnCode != 0)
            {
                OperationError(operationResponse);
                PartyManager.OnConnectError(false);
            }
            else
            {
                KGFDebug.LogInfo("HandleOperationFindGame OK", KGFCategories.PartyLogique);

                // BindId and CaveId are stored in the game property before the join, so
                // OpJoinOrCreateRoom publishes them in the room properties.
                PartyManager.GameProperty.BindID = (int)operationResponse[(byte)PokerEventParameterCode.BindId];

                PartyManager.GameProperty.CaveId = (int)operationResponse[(byte)PokerEventParameterCode.CaveId];
                // The GameId parameter is used as the room name.
                OpJoinOrCreateRoom((string)operationResponse[(byte)PokerEventParameterCode.GameId]);
            }
        }

        private void HandleGetStore(OperationResponse operationResponse)
        {
            if (operationResponse.ReturnCode != (short)PokerErrorCode.Ok)
            {
                PartyManager.OnConnectError(false);
                OperationError(operationResponse);
            }
            else
            {
                // Store packs, currencies and the Sit&Go round count are passed to PokerStore
                // together. A RefreshStore event requests the store again, so Init can run more
                // than once per session.
                var currencys = ((Currency[]) operationResponse[(byte)PokerEventParameterCode.CurencyPacks]).ToList();
                var nbRoundPerTournamentSitNGo = (int) operationResponse[(byte) PokerEventParameterCode.NbRoundPerTournamentSitNGo];
                var virtualCurrencyPack = ((PokerVirtualCurrencyPack[]) operationResponse[(byte) PokerEventParameterCode.VirtualCurrencyPacks]).ToList();
                PokerStore.Instance.Init(currencys, virtualCurrencyPack, nbRoundPerTournamentSitNGo);
            }
        }

        private void HandleGetListBinds(OperationResponse operationResponse)
        {
            // Any code other than Ok reports a connection error and leaves ListBinds unchanged.
            if (operationResponse.ReturnCode != (short)PokerErrorCode.Ok)
            {
                PartyManager.OnConnectError(false);
                OperationError(operationResponse);
            }
            else
            {
                // Fills the ListBinds singleton. CalcSetPositionAmount later reads ListeCave from
                // it to price a seat.
                ListBinds.Instance.OnListBindReceived((Hashtable)operationResponse[(byte)PokerEventParameterCode.ListBind]);
                ListBinds.Instance.OnListCaveReceived((Hashtable)operationResponse[(byte)PokerEventParameterCode.ListCave]);
                // One rate per entry, taken as the double[] the server sent.
                ListBinds.Instance.GainPerCent = (double[])operationResponse[(byte)PokerEventParameterCode.GainRate];
            }
        }

        /// <summary> Local player. </summary>
        public PokerPlayer LocalPlayer
        {
            get
            {
                // The cast holds because CreatePlayer only ever creates PokerPlayer objects.
                return (PokerPlayer)base.LocalPlayer;
            }
        }

        public bool PauseConnect { get; set; }

        private void HandleLoginMaster(OperationResponse operationResponse)
        {
            // Any non-zero code fails the master login. The properties and login mode then stay as
            // OpLoginMaster left them, with IsLogInMode at NotLogged.
            if (operationResponse.ReturnCode != 0)
            {
                PartyManager.OnConnectError(false);
                OperationError(operationResponse);
            }
            else
            {
                // Requested on every successful master login, for the global party and for the
                // other parties.
                OpGetListBind();

                #region PopUp Masages
                // Only the global party manager loads the store and shows the pop-ups. This
                // matches the GetMessages flag that OpLoginMaster sets only for the global party.
                if (PartyManager == ApplicationManager.Instance.GlobalPartyManager)
                {
                    OpGetStore();

                    string[][] messages = null;
                    // Messages and gifts are optional in the response and stay null when their
                    // keys are absent.
                    if (operationResponse.Parameters.ContainsKey((byte)PokerEventParameterCode.Messages))
                    {
                        messages = (string[][])operationResponse.Parameters[(byte)PokerEventParameterCode.Messages];
                    }

                    string[][] gifts = null;
                    if (operationResponse.Parameters.ContainsKey((byte)PokerEventParameterCode.Gifts))
                    {
                        gifts = (string[][])operationResponse.Parameters[(byte)PokerEventParameterCode.Gifts];
                    }

                    // Messages are shown first and chain on to the gifts; with no messages the
                    // gifts start at once. ShowGifts accepts null.
                    if (messages != null)
                    {
                        ShowMessage(messages, 0, gifts);
                    }
                    else
                    {
                        ShowGifts(gifts, 0);
                    }
                }
                #endregion

                // The server's properties replace the local ones, and the sprite is recomputed
                // from them.
                LocalPlayer.PlayerProperties = (PlayerProperties)operationResponse.Parameters[(byte)PokerEventParameterCode.PlayerProperties];
                LocalPlayer.CalculateSprite();

                // Marks the player logged in with the mode that LoginAction or the last-login
                // query chose.
                LocalPlayer.IsLogInMode = LocalPlayer.LoginMode;

                ApplicationManager.Instance.MergeName();
                IsOnError = false;
            }
        }

        private static DialogResult ShowMessage(string[][] messages, int i, string[][] gifts)
        {
            // Shows one box at a time; the close callback of each box shows the next one. With two
            // messages and one gift the order is message 0, message 1, gift 0, then stop. Elements
            // 0 and 1 of each entry are the first two arguments of MessageBox.Show.
            if (i < messages.Count())
            {
                MessageBox.Show(messages[i][0], messages[i][1], result => ShowMessage(messages, i + 1, gifts), MessageBoxButtons.OK);
            }
            else
            {
                // Runs only once the last message has been closed, so the gifts always follow the
                // messages.
                ShowGifts(gifts, 0);
            }

            // Always returns Yes, and the callers ignore it.
            return DialogResult.Yes;
        }

        private static DialogResult ShowGifts(string[][] gifts, int i)
        {
            // A null array or an index past the end ends the chain without showing anything.
            if (gifts != null && i < gifts.Count())
            {
                MessageBox.Show(gifts[i][0], gifts[i][1], result => ShowGifts(gifts, i + 1), MessageBoxButtons.OK);
            }

            return DialogResult.Yes;
        }

        private void OpGetStore()
        {
            // GetStore takes no parameters. The true argument sends the operation reliably, as do
            // all operations in this class.
            var parameters = new Dictionary<byte, object>();

            KGFDebug.LogInfo("OpGetStore ", KGFCategories.PartyLogique);

            loadBalancingPeer.OpCustom((byte)OperationCode.GetStore, parameters, true);
        }

        private void HandleGetLastLoginMode(OperationResponse operationResponse)
        {
            PokerPlayer appUser = LocalPlayer;
            // Any code other than Ok reports a connection error, and LoginAction is not called.
            if (operationResponse.ReturnCode != (short)PokerErrorCode.Ok)
            {
                PartyManager.OnConnectError(false);
                OperationError(operationResponse);
            }
            else
            {
                // The parameter arrives as a boxed byte, so it is unboxed as byte before the cast
                // to LoginMode.
                appUser.LoginMode = (LoginMode)(byte)operationResponse.Parameters[(byte)PokerEventParameterCode.LoginMode];
                // LoginAction now picks the login path from the mode the server stored for this
                // device.
                LoginAction();
            }
        }

        private static void OperationError(OperationResponse operationResponse)
        {
            // Only logs the error and changes no state. The callers pair it with
            // PartyManager.OnConnectError.
            KGFDebug.LogError(
                string.Format(
                    "{0}, error:{1}, DebugMessage{2}",
                    operationResponse.ToStringFull(),
                    operationResponse.ReturnCode,
                    operationResponse.DebugMessage),
                KGFCategories.Photon);
        }
        #endregion

        #region Methods
        public void OpLoginMaster()
        {
            // The player counts as not logged in until HandleLoginMaster gets an Ok response.
            LocalPlayer.IsLogInMode = LoginMode.NotLogged;

            // Creates the properties when they are missing, so FacebookId can be written on the
            // next line.
            if (LocalPlayer.PlayerProperties == null)
            {
                LocalPlayer.PlayerProperties = new PlayerProperties();
            }

            // The FacebookId always comes from the global party's player, whichever party this
            // client serves.
            LocalPlayer.PlayerProperties.FacebookId = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.FacebookId;
            // The login mode is sent as a byte. GetMessages is true only for the global party,
            // which is the only one whose response handler shows messages and gifts.
            var parameters = new Dictionary<byte, object>
                {
                  { (byte)PokerEventParameterCode.LoginMode, (byte)LocalPlayer.LoginMode },
                  { (byte)PokerEventParameterCode.FaceBookId, LocalPlayer.PlayerProperties.FacebookId },
                  { (byte)PokerEventParameterCode.DeviceId, ApplicationManager.Instance.DeviceUniqueIdentifier },
                  { (byte)PokerEventParameterCode.GetMessages, (ApplicationManager.Instance.GlobalPartyManager == PartyManager) }
                };

            loadBalancingPeer.OpCustom((byte)OperationCode.Login, parameters, true);
        }

        public void OpFindGame()
        {
            // Stays NotLogged until the game-server login succeeds.
            Player.IsLogInMode = LoginMode.NotLogged;

            var parameters = new Hashtable();

            // A fixed bind or cave is only sent when automatic choice is off. Standard sends BindId
            // and Tounament sends CaveId, and other game types send neither.
            if (!Player.PartyManager.BindAuto && PartyManager.GameProperty.GameType == GameType.Standard)
            {
                parameters.Add(PokerGameProperties.BindId, PartyManager.GameProperty.BindID);
            }

            if (!Player.PartyManager.BindAuto && PartyManager.GameProperty.GameType == GameType.Tounament)
            {
                parameters.Add(PokerGameProperties.CaveId, PartyManager.GameProperty.CaveId);
            }

            // The game type is sent as a byte. The custom Hashtable may be empty. For example, a
            // Standard game with BindAuto off and BindID 3 sends {BindId: 3}, and with BindAuto on
            // it sends an empty table. The response goes to HandleOperationFindGame.
            var operationParameters = new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.GameType, (byte)base.PartyManager.GameProperty.GameType },
                    { (byte)PokerEventParameterCode.CustomProperty, parameters }
                };

            KGFDebug.LogInfo("OpFindGame ", KGFCategories.PartyLogique);

            loadBalancingPeer.OpCustom((byte)OperationCode.JoinGame, operationParameters, true);
        }

        public void OpPrivateGame(string gameId)
        {
            // The game-server login succeeds only later, in HandleLoginGame.
            Player.IsLogInMode = LoginMode.NotLogged;

            // Only Unknow games can join a given room name. Any other case, or a null
            // id, creates a new room with a random GUID name.
            if (gameId == null || PartyManager.GameProperty.GameType != GameType.Unknow)
            {
                gameId = Guid.NewGuid().ToString();
            }

            KGFDebug.LogDebug("OpPrivateGame GUID=" + gameId, KGFCategories.PartyLogique);
            // Joins or creates the room with the current game property as its room properties.
            OpJoinOrCreateRoom(gameId);
        }

        /// <summary> Opérattion du photon en vu d'une identification. </summary>
        private void OpLoginOnGame()
        {
            // Both values are read from the local player's properties as they are at call time.
            PokerPlayer pokerPlayer = LocalPlayer;

            // call into the game server
            var parameters = new Dictionary<byte, object>
                                 {
                                     { (byte)PokerEventParameterCode.ActorNumber, pokerPlayer.PlayerProperties.PokerUserId },
                                     { (byte)PokerEventParameterCode.FaceBookId, pokerPlayer.PlayerProperties.FacebookId }
                                 };

            KGFDebug.LogInfo("opPlayerLogin ", KGFCategories.PartyLogique);
            loadBalancingPeer.OpCustom((byte)OperationCode.LoginPlayer, parameters, true);
        }

        private void OpJoinOrCreateRoom(string roomName)
        {
            // The whole game property goes into the room properties and is made visible in the
            // lobby under the key PokerGameCustomProperties.
            var pokerGameProperty = new Hashtable { { PokerGameProperties.PokerGameCustomProperties, PartyManager.GameProperty } };

            // The room stays open and visible with CheckUserOnJoin on. MaxPlayers 0 sets no player
            // limit, and PlayerTtl keeps a leaving player's slot for a while.
            var roomOpts = new RoomOptions
            {
                CustomRoomProperties = pokerGameProperty,
                EmptyRoomTtl = 10,
                IsOpen = true,
                IsVisible = true,
                CheckUserOnJoin = true,
                CustomRoomPropertiesForLobby = new[] { PokerGameProperties.PokerGameCustomProperties },
                MaxPlayers = 0,
                PlayerTtl = 10000        // Wait a few seconds in pour the Creator.
            };

            // Overload resolution picks the three-argument base method.
            OpJoinOrCreateRoom(roomName, 0, roomOpts);
        }

        /// <summary> Ask to the server lat time user do coonnect. </summary>
        private void OpAskLastLoginMode()
        {
            // Only the device identifier is sent; the response goes to HandleGetLastLoginMode.
            var parameters = new Dictionary<byte, object> { { (byte)PokerEventParameterCode.DeviceId, ApplicationManager.Instance.DeviceUniqueIdentifier } };

            loadBalancingPeer.OpCustom((byte)OperationCode.GetLastLoginMode, parameters, true);
        }

        /// <summary> Get a list of photon lutari Game. </summary>
        public void OpGetListBind()
        {
            // The response goes to HandleGetListBinds. HandleLoginMaster calls this after each
            // successful master login.
            var parameters = new Dictionary<byte, object>();

            KGFDebug.LogInfo("opGetListBind ", KGFCategories.PartyLogique);
            loadBalancingPeer.OpCustom((byte)OperationCode.GetListBinds, parameters, true);
        }

        /// <summary> Change l'avatar du joueur. </summary>
        public void OpSetAvatarId()
        {
            // Sends the AvatarID held in the player's properties when called, so a caller sets it
            // there first.
            var parameters = new Dictionary<byte, object> { { (byte)PokerEventParameterCode.AvatarID, Player.PlayerProperties.AvatarID } };

            loadBalancingPeer.OpCustom((byte)OperationCode.SetAvatarId, parameters, true);
        }

        /// <summary> The operation drop. </summary>
        public void OpDrop()
        {
            // No parameters are sent, and OnOperationResponse routes no Drop response.
            var parameters = new Dictionary<byte, object>();

            loadBalancingPeer.OpCustom((byte)OperationCode.Drop, parameters, true);
        }

        /// <summary> The operation call. </summary>
        public void OpCall()
        {
            // No parameters are sent, and OnOperationResponse routes no Call response.
            var parameters = new Dictionary<byte, object>();
            loadBalancingPeer.OpCustom((byte)OperationCode.Call, parameters, true);
        }

        /// <summary> The operation change name. </summary>
        public void OpSetName()
        {
            // Both values are read from the properties at call time, so a caller updates FirstName
            // and NameChanged before calling.
            var parameters = new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.FirstName, Player.PlayerProperties.FirstName },
                    { (byte)PokerEventParameterCode.NameChanged, Player.PlayerProperties.NameChanged }
                };

            loadBalancingPeer.OpCustom((byte)OperationCode.SetPlayerName, parameters, true);
        }

        /// <summary> The operation set player position. </summary>
        /// <param name="position">  Position from 0 to 8 not 9 </param>
        public void OpSetPosition(short position, bool autoSit, long gameAmount = 0, Action<bool> callBack = null) 
        {
            // The callback and the stand-up flag stay in fields until HandleOperationSetPosition
            // reads them. A second call sent before the first response overwrites both.
            _callBackOpSetPosition = callBack;
            // Position -1 means standing up; any other value takes a seat.
            _wantGetUp = position == -1;

            // The full long amount goes to the server, while the local chip amount is worked out
            // from its int cast. For example, sitting in Standard with 500 makes _gameAmount 500,
            // which an Ok response takes from the inventory.
            _gameAmount = CalcSetPositionAmount(position, (int)gameAmount);
            var parameters = new Dictionary<byte, object>
                                 {
                                     { (byte)PokerEventParameterCode.SitAuto, autoSit },
                                     { (byte)PokerEventParameterCode.GameAmount, gameAmount }
                                 };

            // With autoSit the Position parameter is left out of the request.
            if (!autoSit)
            {
                parameters.Add((byte)PokerEventParameterCode.Position, position);
            }

            loadBalancingPeer.OpCustom((byte)OperationCode.SetPosition, parameters, true);
        }

        public void OpBuy(string itemId, Dictionary<string, string> extra)
        {
            // The item id and the extra string map are sent as they are, and OnOperationResponse
            // routes no Buy response.
            var parameters = new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.ItemId, itemId },
                    { (byte)PokerEventParameterCode.Extra, extra },
                };

            loadBalancingPeer.OpCustom((byte)OperationCode.Buy, parameters, true);
        }

        /// <summary>
        /// Works out the chip amount that the SetPosition response will later give back or take
        /// from the local store inventory. In Standard it is the player's current GameAmount when
        /// standing up (position -1), else the buy-in passed in. In other game types it is the sum
        /// of the buy-in and the fee of the current cave when sitting, and 0 when standing up, so
        /// nothing is refunded.
        /// </summary>
        private int CalcSetPositionAmount(short position, int gameAmount)
        {
            // Null until a list of caves has been received, and then the seat price in
            // non-Standard games is 0.
            var caves = ListBinds.Instance.ListeCave;
            int amount = 0;

            if (PartyManager.GameProperty.GameType == GameType.Standard)
            {
                if (position == -1)
                {
                    // Hors jeux on lui rend son gameAmount invesestie dans la partie.
                    amount = (int)Player.BasePlayer.GameAmount;
                }
                else
                {
                    // Mise dans le jeux
                    amount = gameAmount;
                }
            }
            else
            {
                // Only sitting in a non-Standard game looks up a cave price.
                if (caves != null && position != -1)
                {
                    // Takes the first cave entry whose CaveId matches the current game property.
                    var cave = ListBinds.Instance.ListeCave.FirstOrDefault(
                        pair => (int)pair.Value[(byte)BindElementCode.CaveId] == PartyManager.GameProperty.CaveId).Value;

                    // The buy-in and the fee are stored as long and summed before the cast to int, so a sum
                    // above int.MaxValue does not fit in the returned amount. Example: buy-in
                    // 200 plus fee 100 gives an amount of 300.
                    amount = (int)((long)cave[(byte)BindElementCode.Cave] + (long)cave[(byte)BindElementCode.Frais]);
                }

                // Standing up in a non-Standard game always yields 0, whatever the cave list
                // holds.
                if (position == -1)
                {
                    // Hors Jeux on lui rend aucun argent.
                    amount = 0;
                }
            }

            return amount;
        }

        public void OpRaise(long betAmount)
        {
            // The bet amount is sent as a long. OnOperationResponse routes no Raise response.
            var parameters = new Dictionary<byte, object> { { (byte)PokerEventParameterCode.BetAmount, betAmount } };
            loadBalancingPeer.OpCustom((byte)OperationCode.Raise, parameters, true);
        }
        #endregion

        #region Implemented Interfaces

        #region IPhotonPeerListener
        public override void OnEvent(EventData photonEvent)
        {
            // The base handles the event first, so its player list and room state are current
            // before the custom handlers read them.
            base.OnEvent(photonEvent);

            // If building the full event text throws, only the event code is logged.
            try
            {
                KGFDebug.LogInfo(photonEvent.ToStringFull(), KGFCategories.Photon);
            }
            catch (Exception)
            {
                KGFDebug.LogInfo(string.Format("Event={0}", photonEvent.Code), KGFCategories.Photon);
            }

            // Each custom event code goes to its handler. Any unlisted code falls through to the
            // UI refresh below.
            switch (photonEvent.Code)
            {
                // This is the event the client waits for after a NoMatchFound response. It carries
                // the bind, cave, game type and room name to join.
                case (byte)EventCode.JoinOrCreateGame:
                    
                    KGFDebug.LogInfo("EventCode.JoinOrCreateGame ", KGFCategories.PartyLogique);
                    // The bind and cave are stored before the join, so they are part of the room
                    // properties sent.
                    PartyManager.GameProperty.BindID = (int)photonEvent[(byte)PokerEventParameterCode.BindId];
                    PartyManager.GameProperty.CaveId = (int)photonEvent[(byte)PokerEventParameterCode.CaveId];
                    // The game type arrives as a byte.
                    PartyManager.GameProperty.GameType = (GameType)(byte)photonEvent[(byte)PokerEventParameterCode.GameType];

                    // The GameId parameter is the room name.
                    OpJoinOrCreateRoom((string)photonEvent[(byte)PokerEventParameterCode.GameId]);
                    break;
                // Join and Leave use Photon's own event codes, which the base has already applied
                // to the player list.
                case PhotonEventCode.Leave:
                    HandleLeaveEvent(photonEvent);
                    break;
                case PhotonEventCode.Join:
                    HandleJoinEvent(photonEvent);
                    break;
                case (byte)EventCode.StartHand:
                    HandleStartHandEvent(photonEvent);
                    break;
                case (byte)EventCode.RoomStatusChange:
                    HandleRoomStatusChangeEvent(photonEvent);
                    break;
                case (byte)EventCode.WinEvent:
                    HandleWinEvent(photonEvent);
                    break;
                case (byte)EventCode.TournamentWinne:
                    HandleTournamentWin(photonEvent);
                    break;
                case (byte)EventCode.MoneyToPot:
                    HandleMoneyToPot(photonEvent);
                    break;
                case (byte)EventCode.PlayerProperties:
                    HandlePlayerPropertiesEvent(photonEvent);
                    break;
                case (byte)EventCode.PlayerOperation:
                    HandlePlayerOperationEvent(photonEvent);
                    break;
                // Requests the store again; the new data arrives through HandleGetStore.
                case (byte)EventCode.RefreshStore:
                    OpGetStore();
                    break;
            }

            // Runs after every event, handled or not, and does nothing outside a room.
            UpdateGameUI();
        }

        private void HandlePlayerOperationEvent(EventData photonEvent)
        {
            // The operation type arrives as a byte. Both parameters are read even when the party
            // is muted.
            var gameOperationType = (GameOperationType)(byte)photonEvent.Parameters[(byte)PokerEventParameterCode.GameOperation];
            var isBigBet = (bool)photonEvent.Parameters[(byte)PokerEventParameterCode.AllIn];

            // A muted party plays no sound for any operation.
            if (!PartyManager.Mute)
            {
                switch (gameOperationType)
                {
                    case GameOperationType.Drop:
                        PokerSoundManager.Instance.SoundBehaviour.PlayDrop();
                        break;
                    case GameOperationType.Check:
                        PokerSoundManager.Instance.SoundBehaviour.PlayCheck();
                        break;
                    case GameOperationType.Call:
                    case GameOperationType.Raise:
                        // Call and Raise share one sound choice: the AllIn flag picks the
                        // big-money sound, and otherwise one coin plays. Any other operation type
                        // plays nothing.
                        if (isBigBet)
                        {
                            PokerSoundManager.Instance.SoundBehaviour.PlayBigMoney();
                        }
                        else
                        {
                            PokerSoundManager.Instance.SoundBehaviour.PlayOneMoney();
                        }

                        break;
                }
            }
        }

        private void HandlePlayerPropertiesEvent(EventData photonEvent)
        {
            // Holds one entry per player, keyed by actor number.
            var playersProperties = ((PlayersProperties) photonEvent.Parameters[(byte) PokerEventParameterCode.PlayersProperties]).ThePlayersProperties;

            foreach (DictionaryEntry playerProperty in playersProperties)
            {
                // Each key is an actor number in the current room. The value replaces that
                // player's properties, and the sprite is recomputed.
                var pokerPlayer = (PokerPlayer)CurrentRoom.Players[(int)playerProperty.Key];
                pokerPlayer.PlayerProperties = (PlayerProperties)playerProperty.Value;
                pokerPlayer.CalculateSprite();
            }

            // Propagates once, after all players have been updated.
            ApplicationManager.Instance.PropagatePlayerProperty(PartyManager);
        }

        private void HandleMoneyToPot(EventData photonEvent)
        {
            // The array lists the actor numbers of the players whose money goes to the pot.
            RoomManager.MoneyToPot((int[])photonEvent.Parameters[(byte)PokerEventParameterCode.ActorsNum]);
        }

        private void HandleTournamentWin(EventData photonEvent)
        {
            // The amount arrives as a long and is passed to RoomManager unchanged. The inventory
            // gets it cast to int: a prize of 1500 gives 1500 chips.
            RoomManager.TournamentWin((int)photonEvent.Parameters[(byte)PokerEventParameterCode.Rank], (long)photonEvent.Parameters[(byte)PokerEventParameterCode.Amount]);
            StoreInventory.GiveItem(CurrencyConst.Chip, (int)(long)photonEvent.Parameters[(byte)PokerEventParameterCode.Amount]);
        }

        private void HandleWinEvent(EventData eventData)
        {
            var winnersId = ((Winners)eventData.Parameters[(byte)PokerEventParameterCode.WinnersId]).WinnersId;
            // The winners come as a non-generic dictionary. Each entry becomes an actor-number key
            // with an int[] value before being handed to RoomManager with the animation duration.
            var dict = winnersId.Cast<DictionaryEntry>().ToDictionary(kvp => (int)kvp.Key, kvp => (int[])kvp.Value);
            RoomManager.Winner(dict, (int)eventData.Parameters[(byte)PokerEventParameterCode.WinAnimDuration]);

            var players = ((PlayersCards)eventData.Parameters[(byte)PokerEventParameterCode.PlayersCards]).PlayersCard;

            // The local player is skipped, so its hole cards stay as set by HandleStartHandEvent.
            foreach (var sitted in CurrentRoom.Players.Where(pair => pair.Key != Player.ID))
            {
                var remotePlayer = (PokerPlayer)sitted.Value;
                // Players listed in PlayersCards get their two cards mapped from card numbers
                // through CardMapping. Everyone else gets both cards cleared. A number with no
                // match in CardsList gives null.
                if (players.ContainsKey(remotePlayer.ID))
                {
                    var card0 = ((byte[])players[remotePlayer.ID])[0];
                    var card1 = ((byte[])players[remotePlayer.ID])[1];
                    remotePlayer.Card0 = CardMapping.CardsList.FirstOrDefault(el => el.Number == card0);
                    remotePlayer.Card1 = CardMapping.CardsList.FirstOrDefault(el => el.Number == card1);
                }
                else
                {
                    remotePlayer.Card0 = null;
                    remotePlayer.Card1 = null;
                }
            }
        }

        private void HandleRoomStatusChangeEvent(EventData photonEvent)
        {
            // Loads the same player and game snapshot as HandleLoginGame. HandleStartHandEvent
            // also uses this method.
            var basePlayersArray = (object[])photonEvent.Parameters[(byte)PokerEventParameterCode.BasePlayers];

            RoomManager.BasePlayers = basePlayersArray.Cast<BasePlayer>().ToList();

            RoomManager.BaseGame = (BaseGame)photonEvent.Parameters[(byte)PokerEventParameterCode.BaseGame];

            // Runs after the snapshot has been loaded, so the turn UI is built from the new
            // BaseGame.
            RoomManager.PrepareTurnUI();

            // One of the cards discovery to all players
            RoomManager.Card0 = CardMapping.CardsList.FirstOrDefault(el => el.Number == RoomManager.BaseGame.Card0);
            RoomManager.Card1 = CardMapping.CardsList.FirstOrDefault(el => el.Number == RoomManager.BaseGame.Card1);
            RoomManager.Card2 = CardMapping.CardsList.FirstOrDefault(el => el.Number == RoomManager.BaseGame.Card2);
            RoomManager.Card3 = CardMapping.CardsList.FirstOrDefault(el => el.Number == RoomManager.BaseGame.Card3);
            RoomManager.Card4 = CardMapping.CardsList.FirstOrDefault(el => el.Number == RoomManager.BaseGame.Card4);
        }

        private void UpdateGameUI()
        {
            // Outside a room nothing is refreshed.
            if (this.CurrentRoom != null)
            {
                foreach (var content in this.CurrentRoom.Players)
                {
                    // The as-cast skips any entry that is not a PokerPlayer.
                    var player = content.Value as PokerPlayer;

                    if (player != null)
                    {
                        player.UpdateFromBasePlayer();
                    }
                }

                // The room view may be absent and is then skipped, but the party button UI is
                // always updated.
                if (PartyManager.RoomGameObject != null)
                {
                    PartyManager.RoomGameObject.GetComponent<GameBehavior>().UpdateUI();
                }

                PartyManager.ButtonGameObject.GetComponent<PartyButtonBehavior>().UpdateUI();
            }
        }

        private void HandleStartHandEvent(EventData eventData)
        {
            // Loads the new snapshot and board cards first.
            HandleRoomStatusChangeEvent(eventData);

            // Clears every player's cards, including those shown by the last WinEvent, before the
            // local cards are set. Doing it the other way round would wipe the new hand.
            foreach (var content in CurrentRoom.Players)
            {
                var player = (PokerPlayer)content.Value;
                player.Card0 = null;
                player.Card1 = null;
            }

            // Only the local player's two cards arrive with this event. Remote cards stay null
            // until a WinEvent shows them.
            byte card0 = (byte)eventData.Parameters[(byte)PokerEventParameterCode.Card0];
            byte card1 = (byte)eventData.Parameters[(byte)PokerEventParameterCode.Card1];
            this.Player.Card0 = CardMapping.CardsList.FirstOrDefault(el => el.Number == card0);
            this.Player.Card1 = CardMapping.CardsList.FirstOrDefault(el => el.Number == card1);
            // Runs after the local cards are set.
            RoomManager.DistributeCard();
        }

        public PokerPlayer FindPlayerByPosition(short position)
        {
            // Returns the first player in the local player's room whose BasePlayer sits at the
            // given position, for example 3. If none matches, the default pair's null Value is
            // returned.
            return (PokerPlayer)Player.RoomReference.Players.FirstOrDefault(el => ((PokerPlayer)el.Value).BasePlayer.Position == position).Value;
        }

        private void HandleJoinEvent(EventData eventData)
        {
            ExitGames.Client.Photon.LoadBalancing.Player playerJoinning;
            int playerId = (int)eventData.Parameters[(byte)PokerEventParameterCode.UserId];
            if (LocalPlayer.RoomReference.Players.TryGetValue(playerId, out playerJoinning))
            {
            }
        }

        private void HandleLeaveEvent(EventData eventData)
        {
        }

        /// <summary> Status pertinant pour l'utilsateur des retour de photon. </summary>
        public override void OnStatusChanged(StatusCode statusCode)
        {
            // The base handles the status first, so Server and the peer state are current below.
            base.OnStatusChanged(statusCode);

            switch (statusCode)
            {
                // Connection exceptions, timeouts and the server user limit all report
                // OnConnectError(false).
                case StatusCode.ExceptionOnConnect:
                case StatusCode.Exception:
                case StatusCode.ExceptionOnReceive:
                case StatusCode.TimeoutDisconnect:
                case StatusCode.DisconnectByServerUserLimit:
                    KGFDebug.LogError(string.Format("Serveur status Disconnect statusCode={0}", statusCode), KGFCategories.Photon);
                    PartyManager.OnConnectError(false);
                    break;

                // This status alone reports the error with true.
                case StatusCode.SecurityExceptionOnConnect:   //// Not accessible
                    KGFDebug.LogError(string.Format("Serveur status Disconnect statusCode={0}", statusCode), KGFCategories.Photon);
                    PartyManager.OnConnectError(true);
                    break;

                // A disconnect by the server starts a new Connect instead of reporting an error.
                case StatusCode.DisconnectByServer:
                    KGFDebug.LogError(string.Format("Serveur status Disconnect statusCode={0}", statusCode), KGFCategories.Photon);
                    this.Connect();
                    break;

                // A completed connection starts the login only on the master. A Connect on the
                // game server needs nothing here.
                case StatusCode.Connect:
                    if (IsConnectTo == ServerType.Master)
                    {
                        if (AutoLogin)
                        {
                            OpAskLastLoginMode();
                        }
                        else
                        {
                            LoginAction();
                        }
                    }

                    break;
            }

            // After any status change that leaves the peer disconnected, the player counts as not
            // logged in, including after the reconnect just started.
            if (loadBalancingPeer.PeerState == PeerStateValue.Disconnected)
            {
                Player.IsLogInMode = LoginMode.NotLogged;
            }
        }

        #region LoginAction

        /// <summary> Logint the user regargin his saving state. </summary>
        internal void LoginAction()
        {
            // NotLogged goes to the login screen. Facebook logs in through the SDK for the global or
            // the current party. Guest logs in to the master directly. Any other mode does nothing.
            switch (Player.LoginMode)
            {
                // The login screen handles the rest.
                case LoginMode.NotLogged:
                    ApplicationManager.Instance.GotoLoginScreen();
                    break;
                case LoginMode.Facebook:
                    // The global party logs in through the global party path; any other party
                    // passes itself to the party login.
                    if (PartyManager == ApplicationManager.Instance.GlobalPartyManager)
                    {
                        ApplicationManager.Instance.Facebook.LoginFaceBookGlobalParty();    
                    }
                    else
                    {
                        ApplicationManager.Instance.Facebook.LoginFaceBookParty(PartyManager);
                    }

                    break;
                case LoginMode.Guest:
                    // The Login response goes to HandleLoginMaster.
                    OpLoginMaster();
                    break;
            }
        }

        #endregion LoginAction
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Kept in step with base.PartyManager by the PartyManager setter, and passed to every
        /// PokerPlayer that CreatePlayer makes.
        /// </summary>
        private IPartyManager _partyManager;
        /// <summary>
        /// These three fields hold the pending SetPosition state. OpSetPosition writes them, and
        /// HandleOperationSetPosition reads them when the response arrives: the chip amount from
        /// CalcSetPositionAmount, whether the call stands the player up, and the callback to run.
        /// </summary>
        private int _gameAmount;
        private bool _wantGetUp;
        private Action<bool> _callBackOpSetPosition;
        #endregion
    }
}
