/*
 * Runs the connection sequence shared by party managers: fetch the master server address over
 * HTTP, connect the client, then poll until the lobby is joined or a timeout fires. ConnectMain
 * starts the sequence, the HTTP callback stores the address and calls ConnectPhoton, and
 * ServiceConnectMain must be called repeatedly to advance it through CheckConnection. The flags
 * _wwwForIp and WaitForDisconnect block a new start while a request or disconnect is pending. A
 * global client error switches polling to UpdateGlobalClientError, which retries once and falls
 * back to the login screen after a delay.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Assets._10_Scripts.Buisness.Interface;
using Assets._10_Scripts.SplashScreen;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using BestHTTP;
using ClientServerCommuns.Constant;
using ClientServerCommuns.Enums;
using ExitGames.Client.Photon.LoadBalancing;
using Soomla;
using UnityEngine;

namespace Assets._10_Scripts.Buisness
{
    public abstract class BasePartyManager
    {
        /// <summary>
        /// True once a master server address has been set; CheckConnection is only polled while it
        /// is set.
        /// </summary>
        private bool _ipOk;
        private bool _wwwForIp;
        private bool _globalClientOnError;
        /// <summary>
        /// One-shot flag: the first UpdateGlobalClientError after an error starts a new address
        /// fetch, then clears it.
        /// </summary>
        private bool _globalClientOnErrorTyrConnect;

        public abstract Client Client { get; set; }
        public abstract PokerPlayer PokerPlayer { get; }
        public abstract void GotoMain();
        public abstract bool IsMainSplashScreen { get; }
        public abstract void Play(bool privateParty, bool bindAuto, GameType gameType, int bindId, int caveId, string gameId = null);

        /// <summary>
        /// Times the current connection attempt; restarted by ConnectPhoton and by the reconnect
        /// inside CheckConnection.
        /// </summary>
        private readonly Stopwatch _swTimeOutConnectMain = new Stopwatch();
        /// <summary>
        /// Times how long a global error lasts with no party in a room; it starts at the first
        /// check and is reset on success or on the switch to login.
        /// </summary>
        private readonly Stopwatch _swWebPlayer = new Stopwatch();

        protected BasePartyManager()
        {
        }

        public int PartyNum { get; set; }
        public GameObject SplashScreenGameObject { get; set; }
        public bool ConnectMainEnabled { get; set; }

        public void ConnectMain(bool securityExceptionOnConnect = false)
        {
            ConnectMainEnabled = true;
            _globalClientOnError = false;
            // A pending address request or a disconnect still in progress makes this call only
            // enable polling, so a second connection is not started on top of it.
            if (!_wwwForIp && !WaitForDisconnect)
            {
                if (!securityExceptionOnConnect)
                {
                    InitiateConnection();
                }
                else
                {
                    // After a security exception on connect the address fetch is skipped and the
                    // client connects to the address it already holds.
                    ConnectPhoton(true);
                }
            }
        }

        private void InitiateConnection()
        {
            GetIp();
        }

        private void GetIp()
        {
            _ipOk = false;
            _wwwForIp = true; // does not reset in order to avoid multiple call if unity connection start a call on OperationStart
            // Dots in the version become "dot" in the path, so a version "V1.2" requests a path
            // ending in "V1dot2".
            var url = PhoenixPokerConst.MasterURL + PhoenixPokerConst.VariablesGlobalPath + PhoenixPokerVariablesGlobal.MasterServerAddress + ApplicationManager.Instance.Version.Replace(".", "dot");
            KGFDebug.LogInfo("Rquest ip at " + url);

            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnRequestFinished);
            request.SetHeader("Content-Type", @"application/json; charset=UTF-8");
            request.Send();
        }

        /// <summary>
        /// Callback function of the request.
        /// </summary>
        private void OnRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            // The local-address setting overrides the HTTP response whatever its result.
            if (PhoenixPokerConst.UseLocalIp)
            {
                Client.MasterServerAddress = PhoenixPokerConst.LocalIp;
                _ipOk = true;
            }
            else
            {
                string ip;
                if (response == null || !response.IsSuccess)
                {
                    // On failure the last address cached in key-value storage is used; if none was
                    // ever stored, ip is null and no connection starts.
                    ip = KeyValueStorage.GetValue(StorageKey.IpKey);
                    var message = response == null ? "response==null" : response.Message;
                    KGFDebug.LogError(string.Format("GetIp OnRequestFinished error:{0}", message), KGFCategories.WWWError);
                }
                else
                {
                    // Trim strips only leading and trailing double quotes, so a body "\"host\""
                    // becomes host, which is cached for later failures.
                    ip = response.DataAsText.Trim(new [] {'"'});
                    KeyValueStorage.SetValue(StorageKey.IpKey, ip);
                }
                if (ip != null)
                {
                    Client.MasterServerAddress = ip;
                    KGFDebug.LogInfo(string.Format("GetIp:{0}", ip), KGFCategories.Connection);
                    _ipOk = true;
                }
                else
                {
                    KGFDebug.LogError("KeyValueStorage.GetValue(StorageKey.IpKey) no value", KGFCategories.WWWError);
                }
            }
            // Cleared in every outcome, so a later ConnectMain can issue a new request even when
            // no address was found.
            _wwwForIp = false;
            if (_ipOk)
            {
                ConnectPhoton();
            }
        }

        private void ConnectPhoton(bool hideDialogue = true)
        {
            _swTimeOutConnectMain.Reset();
            _swTimeOutConnectMain.Start();
            if (SplashScreenGameObject != null && hideDialogue)
            {
                SplashScreenGameObject.GetComponent<SplashScreenBehavior>().HideDialogue();
            }
             
            // Non-main party clients take the global player's login mode and turn off auto-login
            // instead of choosing their own.
            if (!IsMainSplashScreen)
            {
                PokerPlayer.LoginMode = ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode;
                Client.AutoLogin = false;
            }
            if (Client.loadBalancingPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Disconnected)
            {
                WaitForDisconnect = false;
                Client.Connect();
            }
            else
            {
                // A client that is not yet disconnected is disconnected first; WaitForDisconnect
                // lets CheckConnection call Connect once the peer reaches Disconnected.
                Client.Disconnect();
                WaitForDisconnect = true;
            }
        }

        public void ServiceConnectMain()
        {
            // Set for every client while the login screen is shown; the whole polling step is
            // skipped until GotoSplashScreen or GotoMain clears it.
            if (Client.PauseConnect)
            {
                return;
            }
            if (_globalClientOnError)
            {
                UpdateGlobalClientError();
            }
            if (ConnectMainEnabled && _ipOk)
            {
                CheckConnection();
            }

        }

        private void UpdateGlobalClientError()
        {
            if (CheckIfGameRunning())
            {
                // A party still in a room with a healthy client keeps the normal connection check
                // running instead of counting toward the login fallback.
                CheckConnection();
            }
            else
            {
                // After 10 seconds with no table in a room, the player goes to the login screen
                // and the retry timer is zeroed for the next error.
                if (_swWebPlayer.ElapsedMilliseconds > 10000)
                {
                    ApplicationManager.Instance.GotoLoginScreen();
                    _globalClientOnError = false;
                    ConnectMainEnabled = false;
                    _swWebPlayer.Reset();
                }
                else
                {
                    if (_globalClientOnErrorTyrConnect)
                    {
                        // Runs only on the first check after the error, since the flag is cleared
                        // next; later checks just wait for the timer.
                        InitiateConnection();
                    }
                    _globalClientOnErrorTyrConnect = false;
                    // Zero elapsed means the timer is stopped and reset, so this starts it only
                    // once per error period.
                    if (_swWebPlayer.ElapsedMilliseconds == 0)
                    {
                        _swWebPlayer.Start();
                    }
                }
                
            }
        }

        private void CheckConnection()
        {
            // Finishes a reconnect begun by ConnectPhoton and restarts the timeout so the new
            // attempt gets its full 10 seconds.
            if (WaitForDisconnect && Client.loadBalancingPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Disconnected)
            {
                Client.Connect();
                _swTimeOutConnectMain.Reset();
                _swTimeOutConnectMain.Start();
                WaitForDisconnect = false;
                return;
            }

            // Success needs the lobby joined, the login mode matching the global player's, and the
            // bind list loaded; until all hold, only the timeout branch can act.
            if (Client.State == ClientState.JoinedLobby && PokerPlayer.IsLogInMode == ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode && ListBinds.Instance.ListeBind != null)
            {
                KGFDebug.LogDebug(string.Format("Party {0} connect StartGameId={1}", PartyNum, ApplicationManager.Instance.StartGameId), KGFCategories.PartyLogique);
                _globalClientOnError = false;
                _swWebPlayer.Reset();
                ConnectMainEnabled = false;
                if (PartyNum == 1 && ApplicationManager.Instance.StartGameId != null)
                {
                    // The id is cleared before Play, so a pending start game runs once, and only
                    // for party 1.
                    var id = ApplicationManager.Instance.StartGameId;
                    KGFDebug.LogDebug(string.Format("CheckConnection Play game  GameId={0}", ApplicationManager.Instance.StartGameId), KGFCategories.PartyLogique);
                    ApplicationManager.Instance.StartGameId = null;
                    Play(true, false, GameType.Unknow, 0, 0, id);
                }
                else
                {
                    GotoMain();
                }
            }
            else if (_swTimeOutConnectMain.ElapsedMilliseconds > 10000)
            {
                KGFDebug.LogInfo(string.Format("Party {0} not connect ElapsedMilliseconds={1}, Client.State={2}", PartyNum, _swTimeOutConnectMain.ElapsedMilliseconds, Client.State.ToString()), KGFCategories.PartyLogique);
                if (IsMainSplashScreen)
                {
                    ApplicationManager.Instance.GlobalPartyManager.OnConnectError(false);
                }
                else
                {
                    ShowDialogue();
                }
            }
        }

        private bool CheckIfGameRunning()
        {
            // Counts only parties whose screen is Room and whose client is not on error.
            return ApplicationManager.Instance.PartysManagers.Any(partyManager => !partyManager.Client.IsOnError && partyManager.Screen == Scripts.Enums.PartyScreen.Room );
        }

        public bool WaitForDisconnect { get; set; }

        public bool GlobalClientOnError
        {
            get { return _globalClientOnError; }
            // Setting the flag also arms the one-shot retry, so a new error triggers exactly one
            // new address fetch.
            set
            {
                _globalClientOnError = value;
                _globalClientOnErrorTyrConnect = value;
            }
        }

        public void ShowDialogue()
        {
            // Stopping and resetting the timer keeps the timeout branch in CheckConnection from
            // firing again on the next polls.
            _swTimeOutConnectMain.Stop();
            _swTimeOutConnectMain.Reset();
            if (SplashScreenGameObject != null)
            {
                SplashScreenGameObject.GetComponent<SplashScreenBehavior>().ShowDialogue();
            }
            else
            {
                // With no splash object to show the dialogue, the connection is restarted
                // directly.
                ConnectMain(false);
            }
        }
    }
}
