/*
 * Party manager for one table. It owns its own Client and RoomManager, registers itself in
 * ApplicationManager.PartysManagers under the given number, and moves the table's screens between
 * splash, main, game splash and room. Play stores the game settings in GameProperty and opens the
 * game splash, which calls ConnectRoom to send a private or public game request and start an 18
 * second stopwatch. Services must be called repeatedly: it pumps the client, and
 * ServiceConnectRoom then either opens the room once the client has joined on the game server, or
 * falls back to the splash screen on timeout. GotoMain, GotoRoom and GotoSplashScreen touch UI
 * objects only when RoomGameObject is set, but they always record Screen and refresh the party
 * button.
 */
namespace Assets._10_Scripts.Buisness
{
    using Scripts.Enums;
    using Scripts.Party;
    using Scripts.Utils;
    using global::Assets._10_Scripts.Room;
    using global::Assets._10_Scripts.SplashScreen;
    using UnityEngine;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;
    using System;
    using ExitGames.Client.Photon.LoadBalancing;
    using Object = UnityEngine.Object;

    public class PartyManager : BasePartyManager,Assets._10_Scripts.Buisness.Interface.IPartyManager
    {
        public PartyManager(int num)
        {
            // RoomManager is built first and passed to the Client; it points back to this manager,
            // and GotoRoom reads BindAuto through that link.
            RoomManager = new RoomManager { PartyManager = this };
            Client = new Client(this, RoomManager);
            Screen = PartyScreen.Splash;
            GameProperty = new CustomGameProperties();
            // Registering under num overwrites any manager already stored in that slot.
            ApplicationManager.Instance.PartysManagers[num] = this;
            // The Facebook id and login mode are copied from the lobby player, so they carry
            // whatever the lobby login has set by the time this constructor runs.
            this.PokerPlayer.PlayerProperties.FacebookId = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.FacebookId;
            this.PokerPlayer.LoginMode = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode;
        }

        public override Client Client { get; set; }

        public override PokerPlayer PokerPlayer
        {
            get { return Client.LocalPlayer; }
        }

        public GameType GameType { get; set; }

        public bool BindAuto { get; set; }

        public override bool IsMainSplashScreen
        {
            get { return false; }
        }

        public bool TounamentAuto { get; set; }
        public int BindId { get; set; }
        public int CaveId { get; set; }
        public CustomGameProperties GameProperty { get; set; }

        /// <summary>
        /// A table never reports mute, and assignments are ignored.
        /// </summary>
        public bool Mute
        {
            get { return false; }
            set { }
        }
        public GameObject RoomGameObject { get; set; }

        public RoomManager RoomManager { get; set; }
        public PartyScreen Screen { get; set; }
        public GameObject PartyGameObject { get; set; }

        public GameObject SplashScreenPrefab { get; set; }
        public GameObject MainPrefab { get; set; }
        public GameObject ButtonGameObject { get; set; }
        // Action Manager
        public void OnConnectError(bool securityExceptionOnConnect = false)
        {
            // Unlike the lobby, a table error does not go through ApplicationManager: the table
            // returns to its own splash screen, which reconnects when a room object exists.
            Client.IsOnError = true;
            GotoSplashScreen(false);
        }

        /// <summary>
        /// gameId matters only for private games, where ConnectRoom passes it to OpPrivateGame.
        /// </summary>
        public override void Play(bool privateParty, bool bindAuto, GameType gameType, int bindId, int caveId, string gameId = null)
        {
            GameProperty.BindID = bindId;
            GameProperty.CaveId = caveId;
            GameProperty.Private = privateParty;
            BindAuto = bindAuto;
            GameProperty.GameType = gameType;
            GameId = gameId;
            GotoSplashScreenGame();
        }

        public string GameId { get; set; }


        public void GotoRoom(bool dontUpateUIRoom = false)
        {
            // With automatic seating and a player who is not yet seated, the seat is taken before
            // the room UI is shown.
            if (RoomManager.PartyManager.BindAuto && !RoomManager.Player.IsSit)
                RoomManager.AutoSit();
            if (RoomGameObject != null)
            {
                // The splash and main views are destroyed, while the room view is kept and
                // re-enabled instead of being rebuilt.
                Object.Destroy(PartyGameObject.GetComponent<PartyBehavior>().SplashScreen);
                Object.Destroy(PartyGameObject.GetComponent<PartyBehavior>().Main);
                RoomGameObject.GetComponent<global::Assets._10_Scripts.Room.GameBehavior>().Enabled = true;
                // dontUpateUIRoom lets callers such as GotoCurrentScreen skip the immediate room
                // refresh.
                if (!dontUpateUIRoom)
                    RoomGameObject.GetComponent<global::Assets._10_Scripts.Room.GameBehavior>().UpdateUI();
            }
            Screen = PartyScreen.Room;
            ButtonGameObject.GetComponent<PartyButtonBehavior>().UpdateUI();
        }

        public void GotoCurrentScreen(bool dontUpateUIRoom = false)
        {
            // Applies the stored screen again; a value not listed here does nothing.
            switch (Screen)
            {
                case PartyScreen.Main:
                    GotoMain();
                    break;
                case PartyScreen.Room:
                    GotoRoom(dontUpateUIRoom);
                    break;
                case PartyScreen.Splash:
                    GotoSplashScreen(false);
                    break;
                case PartyScreen.SplashGame:
                    GotoSplashScreenGame();
                    break;
            }
        }
        public override void GotoMain()
        {
            if (RoomGameObject != null)
            {
                Object.Destroy(PartyGameObject.GetComponent<PartyBehavior>().SplashScreen);
                RoomGameObject.GetComponent<global::Assets._10_Scripts.Room.GameBehavior>().Enabled = false;
                // The main view is created from MainPrefab only when none exists; it is then wired
                // to this manager and stretched over the party object.
                if (PartyGameObject.GetComponent<PartyBehavior>().Main == null)
                    PartyGameObject.GetComponent<PartyBehavior>().Main =
                        Object.Instantiate(MainPrefab);
                PartyGameObject.GetComponent<PartyBehavior>().Main.GetComponent<global::Assets._10_Scripts.Main.MainUIActionBehaviour>().PartyManager = this;
                PartyGameObject.GetComponent<PartyBehavior>().Main.GetComponent<RectTransform>().SetParentFullSizeStrech(PartyGameObject.GetComponent<RectTransform>());
            }

            Screen = PartyScreen.Main;
            ButtonGameObject.GetComponent<PartyButtonBehavior>().UpdateUI();
        }

        public void GotoSplashScreen(bool securityExceptionOnConnect)
        {
            if (RoomGameObject != null)
            {
                Object.Destroy(PartyGameObject.GetComponent<PartyBehavior>().Main);
                InstatianteSplash();
                // Going back to the splash also starts a new master connection; the room view is
                // kept but disabled.
                ConnectMain( false);
                RoomGameObject.GetComponent<global::Assets._10_Scripts.Room.GameBehavior>().Enabled = false;
            }
            Screen = PartyScreen.Splash;
            ButtonGameObject.GetComponent<PartyButtonBehavior>().UpdateUI();
        }

        private void InstatianteSplash()
        {
            // An existing splash view is reused, and SplashScreenPrefab is instantiated only when
            // there is none; in both cases the view is bound to this manager and stretched over
            // the party object.
            if (PartyGameObject.GetComponent<PartyBehavior>().SplashScreen == null)
                PartyGameObject.GetComponent<PartyBehavior>().SplashScreen =
                    Object.Instantiate(SplashScreenPrefab);

            SplashScreenGameObject = PartyGameObject.GetComponent<PartyBehavior>().SplashScreen;
            SplashScreenGameObject.GetComponent<SplashScreenBehavior>().PartyManager = this;
            var rectSplash = SplashScreenGameObject.GetComponent<RectTransform>();
            var rectParty = PartyGameObject.GetComponent<RectTransform>();

            rectSplash.SetParentFullSizeStrech(rectParty);
        }


        public void GotoSplashScreenGame()
        {
            // Without a room object nothing happens, and Screen keeps its previous value.
            if (RoomGameObject != null)
            {
                InstatianteSplash();
                Object.Destroy(PartyGameObject.GetComponent<PartyBehavior>().Main);
                RoomGameObject.GetComponent<global::Assets._10_Scripts.Room.GameBehavior>().Enabled = false;
               // The base class's master-connection flag is turned off before the game request is
               // sent.
               ConnectMainEnabled = false;
                ConnectRoom();
                Screen = PartyScreen.SplashGame;
                ButtonGameObject.GetComponent<PartyButtonBehavior>().UpdateUI();
            }
        }

       public void Services()
        {

            if (ApplicationManager.Instance.ServiceEnabled)
            {
                // Fundamental service needed in all situations
                if (Client.State == ClientState.Uninitialized)
                {
                    // An uninitialized client returns to the splash screen; the two connect steps
                    // run only for an initialized client.
                    GotoSplashScreen(false);
                }
                else
                {
                    Client.Service();
                    ServiceConnectRoom();
                    ServiceConnectMain();
                }
            }
        }
        /// <summary>
        /// Drops the links from this table's players and from this manager to their UI objects, and
        /// stops the win animation. Afterwards the Goto methods skip their room-object work because
        /// RoomGameObject is null.
        /// </summary>
        public void RemoveUI()
        {
            if (RoomManager.PokerPlayers != null)
            {
                foreach (PokerPlayer player in RoomManager.PokerPlayers)
                {
                    player.PlayerWinnerBehavior = null;
                }
            }
            RoomManager.StopWinAnim();
            PartyGameObject = null;
            RoomGameObject = null;
        }

        private bool _connectRoomEnabled;

        public void ConnectRoom()
        {
            // Position -1 means standing, as IsSit reads it, so the player enters the new game
            // without a seat.
            PokerPlayer.BasePlayer.Position = -1;

            if (GameProperty.Private)
            {

                // A private game is joined through GameId; otherwise the server is asked to find a
                // game.
                Client.OpPrivateGame(GameId);
            }
            else
            {
                Client.OpFindGame();
            }

           // Reset followed by Start restarts the 18 second window that ServiceConnectRoom checks
           // for each attempt.
           _swTimeOutSplashGame.Reset();
            _swTimeOutSplashGame.Start();
            _connectRoomEnabled = true;
        }

        readonly System.Diagnostics.Stopwatch _swTimeOutSplashGame = new System.Diagnostics.Stopwatch();

        public void ServiceConnectRoom()
        {
            if (_connectRoomEnabled)
            {
                // Success needs all three conditions: the Joined state, IsLogInMode equal to
                // LoginMode, and a connection to the game server.
                if (Client.State == ClientState.Joined &&PokerPlayer.IsLogInMode ==PokerPlayer.LoginMode&&Client.Server ==LoadBalancingClient.ServerConnection.GameServer )
                {
                    // The flag is cleared before each outcome, so an attempt ends in exactly one
                    // GotoRoom or one error.
                    _connectRoomEnabled = false;
                    GotoRoom(false);
                }

                else if (_swTimeOutSplashGame.ElapsedMilliseconds > 18000)
                {
                    // Example: after ConnectRoom at 0 ms, a client that is still not joined once
                    // the stopwatch passes 18000 ms (18 seconds) is handled as a connect error and
                    // returns to the splash screen.
                    _connectRoomEnabled = false;
                    OnConnectError(false);
                }


            }

        }


        void Assets._10_Scripts.Buisness.Interface.IPartyManager.ConnectMain(bool securityExceptionOnConnect)
        {
            ConnectMain( securityExceptionOnConnect);
        }

        void Assets._10_Scripts.Buisness.Interface.IPartyManager.ServiceConnectMain()
        {
            ServiceConnectMain();
        }
        GameObject Assets._10_Scripts.Buisness.Interface.IPartyManager.SplashScreenGameObject
        {
            get
            {
                return this.SplashScreenGameObject;
            }
            set
            {
                this.SplashScreenGameObject = value;
            }
        }

        bool Assets._10_Scripts.Buisness.Interface.IPartyManager.GlobalClientOnError
        {
            get
            {
                return this.GlobalClientOnError;
            }
            set
            {
                this.GlobalClientOnError = value;
            }
        }


        int Assets._10_Scripts.Buisness.Interface.IPartyManager.PartyNum
        {
            get
            {
                return this.PartyNum;
            }
            set
            {
                this.PartyNum = value;
            }
        }
    }
}
