/*
 * Party manager for the lobby session, as opposed to the per-table PartyManager. It owns the lobby
 * Client, exposes that client's local player as PokerPlayer, and hands screen changes and
 * connection errors to ApplicationManager. Table-only operations do nothing useful here: Play is
 * empty, GotoRoom and GotoSplashScreenGame only log an error, and GameType and PartyNum return
 * fixed values. Services is the service pump: while services are enabled, it either shows the
 * splash screen for an uninitialized client or services the client, and then runs
 * ServiceConnectMain. The explicit IPartyManager members forward to the base-class members of the
 * same names.
 */
using System;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Enums;
using Assets.Scripts.Party;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Assets._10_Scripts.Buisness
{
    public class GlobalPartyManager : BasePartyManager, IPartyManager
    {
        public GlobalPartyManager()
        {
            Client = new Client(this, RoomManager);
            // The lobby starts on the splash screen and stays there until GotoMain is called.
            Screen = PartyScreen.Splash;
        }

        /// <summary>
        /// Sealed, so no derived class can replace the client that the constructor creates.
        /// </summary>
        public sealed override Client Client { get; set; }

        public override PokerPlayer PokerPlayer
        {
            // The lobby player is the client's local player, so it is available once Client has
            // been built.
            get { return Client.LocalPlayer; }
        }

        public GameObject Main { get; set; }
        public GameObject SplashScreen { get; set; }
        public GameObject SplashGame { get; set; }

        public GameObject RoomGameObject { get; set; }
        public GameObject DialogueBuy { get; set; }
        public GameObject PartyGameObject { get; set; }
        public RoomManager RoomManager { get; set; }
        public GameObject ButtonGameObject { get; set; }
        public PartyScreen Screen { get; set; }

        /// <summary>
        /// The lobby always reports Unknow and ignores assignments.
        /// </summary>
        public GameType GameType
        {
            get
            {
                return ClientServerCommuns.Enums.GameType.Unknow;
            }
            set
            {
            }
        }

        public bool BindAuto { get; set; }

        public override bool IsMainSplashScreen
        {
            // Always true for the lobby; PartyManager returns false.
            get { return true; }
        }

        public bool TounamentAuto { get; set; }

        public int PartyNum
        {
            // The lobby has no party number: it reads 0 and ignores assignments.
            get { return 0; }
            set { }
        }

        public int BindId { get; set; }
        public int CaveId { get; set; }
        public ClientServerCommuns.Serializable.CustomGameProperties GameProperty { get; set; }
        public bool Mute { get; set; }

        /// <summary>
        /// Empty for the lobby; PartyManager's version stores the game settings and opens the game
        /// splash.
        /// </summary>
        public override void Play(bool privateParty, bool bindAuto, GameType gameType, int bindId, int caveId, string gameId = null)
        {
        }


        public void OnConnectError(bool securityExceptionOnConnect)
        {
            // The client is flagged as failed before the application-level handler runs, so that
            // handler sees the error state.
            Client.IsOnError = true;
            ApplicationManager.Instance.GlobalClientOnError(securityExceptionOnConnect);
        }


        public void GotoRoom(bool dontUpateUIRoom = false)
        {
            // The lobby has no room, so calling this only logs an error.
            KGFDebug.LogError("GotoRoom sur MainPartyManager ", KGFCategories.PartyLogique);
        }

        public override void GotoMain()
        {
            // The application switches the UI first, and then the screen state is recorded.
            ApplicationManager.Instance.GotoMain();
            Screen = PartyScreen.Main;
        }

        public void GotoSplashScreen(bool securityExceptionOnConnect)
        {
            ApplicationManager.Instance.GotoSplashScreen(securityExceptionOnConnect);
            Screen = PartyScreen.Splash;
        }

        public void GotoSplashScreenGame()
        {
            KGFDebug.LogError("GotoSplashScreenGame sur MainPartyManager ", KGFCategories.PartyLogique);
        }

        public void Services()
        {

            if (ApplicationManager.Instance.ServiceEnabled)
            {
                // An uninitialized client sends the lobby back to the splash screen instead of
                // being serviced; ServiceConnectMain runs in both cases.
                if (Client.State == ClientState.Uninitialized)
                {
                    GotoSplashScreen(false);
                }
                else
                {
                    Client.Service();
                }
                ServiceConnectMain();
            }
        }

        void IPartyManager.ConnectMain(bool securityExceptionOnConnect)
        {
            ConnectMain( securityExceptionOnConnect);
        }

        void IPartyManager.ServiceConnectMain()
        {
            ServiceConnectMain();
        }

        /// <summary>
        /// Explicit interface members that forward to the base-class members of the same name.
        /// </summary>
        GameObject IPartyManager.SplashScreenGameObject 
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

        bool IPartyManager.GlobalClientOnError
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
    }
}
