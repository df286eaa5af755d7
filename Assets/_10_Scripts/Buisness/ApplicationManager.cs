/*
 * Coordinates the global connection and the per-party managers as the player moves between the
 * splash, login and main screens. The global manager drives the main connection, and each array
 * entry is a separate party with its own client and player. Screen changes work by pausing or
 * resuming every client's connect polling, creating or destroying screen objects, and toggling the
 * main UI. Name, avatar and experience-based properties are written to the global player and every
 * party player, and only the global client sends them to the server.
 */
using System;
using System.Linq;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Utils;
using ClientServerCommuns.Constant;
using ClientServerCommuns.Enums;
using UnityEngine;


namespace Assets._10_Scripts.Buisness
{
    public class ApplicationManager : IApplicationManager
    {
        /// <summary>
        /// Assigned once by the static constructor, so every caller shares one implementation, the
        /// real one or the test one.
        /// </summary>
        public static IApplicationManager Instance;
        /// <summary>
        /// Holds four slots and is exposed unchanged through PartysManagers as IPartyManager[], so
        /// entries are the same objects in both views.
        /// </summary>
        private readonly PartyManager[] _partysManagers = new PartyManager[4];
        private readonly IPartyManager _globalPartyManager = new GlobalPartyManager();
        private readonly FacebookClient _facebook = new FacebookClient();

        static ApplicationManager()
        {
            // Chooses the test manager whenever the loaded level's name contains "Test", before
            // any member is reached through Instance.
            Instance = Application.loadedLevelName.Contains("Test") ? new Tests.TestApplicationManager() : new ApplicationManager();
        }

        public Party.MultiPartyBehavior MultiPartyBehavior { get; set; }

        public virtual bool ServiceEnabled { get; set; }

        public IPartyManager GlobalPartyManager { get { return _globalPartyManager; } }
        public IPartyManager[] PartysManagers { get { return _partysManagers; } }
        public FacebookClient Facebook { get { return _facebook; } }
        public float PlayerHeightFull { get; set; }
        public bool ScreenDivBy4 { get; set; }
        public float PlayerWidthFull { get; set; }
        public GameObject MainGameObject { get; set; }
        public GameObject SplashScreen { get; set; }
        public GameObject LoginScreen { get; set; }
        public GameObject SplashScreenPrefab { get; set; }
        public GameObject Canvas { get; set; }
        public RectTransform Screen { get; set; }
        public GameObject LoginScreenPrefab { get; set; }
        public string StartGameId { get; set; }
        public int StartGamePartyNum { get; set; }

        public string Version { get { return "V1.141008"; } }

        public virtual string DeviceUniqueIdentifier { get { return SystemInfo.deviceUniqueIdentifier; } }

        public void MergeName()
        {
            // Copies the external profile name only while the player has never set a name;
            // SaveName sets NameChanged, so a user-chosen name is never overwritten here.
            if (GlobalPartyManager.PokerPlayer.IsLogInMode == LoginMode.Facebook && FB.IsLoggedIn && !GlobalPartyManager.PokerPlayer.PlayerProperties.NameChanged)
            {
                GlobalPartyManager.PokerPlayer.PlayerProperties.FirstName = GlobalPartyManager.PokerPlayer.FacebookName;
                GlobalPartyManager.Client.OpSetName();
            }
        }

        public void GotoSplashScreen(bool securityExceptionOnConnect)
        {
            // Clears the pause first, because ServiceConnectMain returns early while PauseConnect
            // is set and the connection below would never be polled.
            StopConnectPause();

            if (SplashScreen == null)
            {
                // Stored on the global manager as well, so ConnectPhoton can hide this splash's
                // dialogue when a connection attempt starts.
                SplashScreen = GlobalPartyManager.SplashScreenGameObject = GameObject.Instantiate(SplashScreenPrefab);
                SplashScreen.GetComponent<SplashScreen.SplashScreenBehavior>().PartyManager = GlobalPartyManager;
                SplashScreen.GetComponent<RectTransform>().SetParentFullSizeStrech(Screen);
            }

            GlobalPartyManager.ConnectMain(securityExceptionOnConnect);
            MainGameObject.GetComponent<Main.TopMainUIActionBehaviour>().Enabled = false;
            UnityEngine.Object.Destroy(LoginScreen);

        }

        private static void StopConnectPause()
        {
            // Goes through Instance rather than this because the method is static, so the test
            // manager's clients are the ones resumed when it is active.
            foreach (var partyManager in Instance.PartysManagers)
            {
                partyManager.Client.PauseConnect = false;
            }
            Instance.GlobalPartyManager.Client.PauseConnect = false;
        }


        public void GotoLoginScreen()
        {
            foreach (var partyManager in PartysManagers)
            {
                // Only parties connected to a game server are dropped; every party client is
                // paused so its connect polling stops while the login screen is shown.
                if (partyManager.Client.Server == ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient.ServerConnection.GameServer)
                {
                    partyManager.Client.Disconnect();
                }
                partyManager.Client.PauseConnect = true;
            }
            GlobalPartyManager.Client.PauseConnect = true;
            UnityEngine.Object.Destroy(SplashScreen);

            if (LoginScreen == null)
            {
                // Created only once and then re-parented on each visit, so repeated calls reuse
                // the same login screen.
                LoginScreen = GameObject.Instantiate(LoginScreenPrefab);
            }
            LoginScreen.GetComponent<RectTransform>().SetParentFullSizeStrech(Screen);
            MainGameObject.GetComponent<Main.TopMainUIActionBehaviour>().Enabled = false;
            LoginScreen.GetComponent<Login.LoginBehavior>().Enabled = true;
        }

        public void GotoMain()
        {
            StopConnectPause();
            UnityEngine.Object.Destroy(SplashScreen);
            UnityEngine.Object.Destroy(LoginScreen);
            MainGameObject.GetComponent<Main.TopMainUIActionBehaviour>().Enabled = true;
            // Party 0 is instantiated before the loop so each party can show its own splash screen
            // and start its own connection.
            MultiPartyBehavior.InstantiateParty0();
            foreach (var partyManager in PartysManagers)
            {
                partyManager.GotoSplashScreen(false);
            }
        }

        public void GlobalClientOnError(bool securityExceptionOnConnect = false)
        {
            // Order matters: GotoSplashScreen calls ConnectMain, which clears the error flag, so
            // the flag is set afterward to keep it true for UpdateGlobalClientError.
            GotoSplashScreen(securityExceptionOnConnect);
            GlobalPartyManager.GlobalClientOnError = true;
        }

        public void ChangeAvatar(int id, Texture sprite)
        {
            // Local copies are updated on the global player and on every party player, but only
            // the global client sends the new avatar id.
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.AvatarTexture = sprite;
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.AvatarID = id;
            foreach (var partyManager in _partysManagers)
            {
                partyManager.PokerPlayer.AvatarTexture = sprite;
                partyManager.PokerPlayer.PlayerProperties.AvatarID = id;
            }
            ApplicationManager.Instance.GlobalPartyManager.Client.OpSetAvatarId();
        }

        public void SaveName(string name)
        {
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.FirstName = name;
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.NameChanged = true;
            foreach (var partyManager in _partysManagers)
            {
                partyManager.PokerPlayer.PlayerProperties.FirstName = name;
                partyManager.PokerPlayer.PlayerProperties.NameChanged = true;
            }
            ApplicationManager.Instance.GlobalPartyManager.Client.OpSetName();
        }

        /// <summary>
        /// Propagates only when the given party's Xp is at least the global one: global 120 with
        /// party 150 copies to the others, party 100 changes nothing, and equal values still copy.
        /// </summary>
        public void PropagatePlayerProperty(IPartyManager partyManager)
        {
            if (Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.Xp <= partyManager.PokerPlayer.PlayerProperties.Xp)
            {
                foreach (var partyManagerI in _partysManagers)
                {
                    if (partyManagerI != partyManager)
                    {
                        partyManagerI.PokerPlayer.PlayerProperties = partyManager.PokerPlayer.PlayerProperties;
                    }
                }
                if (Instance.GlobalPartyManager != partyManager)
                {
                    Instance.GlobalPartyManager.PokerPlayer.PlayerProperties = partyManager.PokerPlayer.PlayerProperties;
                }
            }
        }

        public void StartPrivateParty(string gameId)
        {
            bool sartOk = false;
            // The first party on its main screen starts the private game, and the break stops a
            // second party from joining the same game.
            foreach (var partyManager in _partysManagers)
            {
                if (partyManager.Screen == Scripts.Enums.PartyScreen.Main)
                {
                    partyManager.Play(true, false, GameType.Unknow, 0, 0, gameId);
                    sartOk = true;
                    break;
                }
            }
            if (!sartOk)
            {
                // assume the player is in party 1 ( only 1 pass in room in other party) so default start game is 1
                Scripts.Utils.RequestParametersBehavior.SetStartGameId(1);
                // Party 0 stands up with GotoSplashScreen as its callback, so it reconnects
                // through the splash once standing up completes.
                _partysManagers[0].PokerPlayer.StandUp(_partysManagers[0].GotoSplashScreen);
            }

        }




    }
}
