/*
 * Photon player extended with poker state for one table. Its seat is the entry in the
 * RoomManager's BasePlayers whose ActorNr matches this player's ID, or a shared standing
 * placeholder at position -1 when there is no such entry. The seat drives IsSit, ShowCards and the
 * button and blind flags. UpdateFromBasePlayer starts the turn stopwatch when the player becomes
 * current and stops it otherwise, then UpdateUI replays any running win animation with the seconds
 * it has left. CalculateSprite picks the avatar texture and downloads the Facebook picture when
 * needed; the download callback swaps the picture in and redraws the seat.
 */
using System;
using ClientServerCommuns.Enums;
using ClientServerCommuns.Serializable;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using UnityEngine;
using Facebook;
using System.Linq;
using global::Assets._10_Scripts.Room;
namespace Assets._10_Scripts.Buisness
{
    using System.Diagnostics;
    using Interface;

    public class PokerPlayer : Player
    {

        public string FacebookName { get; set; }
        public string ImageUrl
      { get; set; }

    
        /// <summary>
        /// Length of the win animation in milliseconds, measured against _swWin.
        /// </summary>
        private float _winAnimTime;
        readonly Stopwatch _swWin = new Stopwatch();
        /// <summary>
        /// Measures the current player's turn and is exposed as SwCurrentPlayerTimer.
        /// </summary>
        readonly Stopwatch _swCurrentPlayerTimer = new Stopwatch();
        public CardAssociation Card0 { get; set; }
        public CardAssociation Card1 { get; set; }

        public RoomManager RoomManager { get; set; }

        public bool PlayTimer { get; set; }

        public void UpdateFromBasePlayer()
        {
            // The PlayTimer check keeps a turn timer that is already running from restarting on
            // every update.
            if (BasePlayer.Status == ActivePlayerStatus.CurrentPlayer && !this.PlayTimer)
            {
                this.StartTimer();
            }
            else if (BasePlayer.Status != ActivePlayerStatus.CurrentPlayer)
            {
                StopTimer();

            }
            UpdateUI();
            
        }


        public void UpdateUI()
        {
            // Example: after Win(3000), a call 1000 ms later passes (3000 - 1000) / 1000 = 2
            // seconds; once the time has run out, nothing is sent.
            if (_winAnimTime - _swWin.ElapsedMilliseconds > 0 && PlayerWinnerBehavior != null)
            {
                PlayerWinnerBehavior.Win((_winAnimTime - _swWin.ElapsedMilliseconds) / 1000);
            }
        }

        public void StartTimer()
        {
            PlayTimer = true;
            _swCurrentPlayerTimer.Reset();
            _swCurrentPlayerTimer.Start();
            // The remaining time is read from the game at the moment the turn starts.
            RemaningTimeToPlay = RoomManager.BaseGame.RemanigTime;
        }

        public void StopTimer()
        {
            PlayTimer = false;
            _swCurrentPlayerTimer.Stop();
            _swCurrentPlayerTimer.Reset();
            // The UI timer is stopped only when a seat UI is attached.
            if (PlayerUI != null)
                PlayerUI.StopTimer();
        }

        public int RemaningTimeToPlay { get; set; }

        protected internal PokerPlayer(string name, int actorId, bool isLocal)
            : base(name, actorId, isLocal)
        {
        }


        protected internal PokerPlayer(string name, int actorId, bool isLocal, Hashtable playerProperties, RoomManager roomManager, IPartyManager partyManager)
            : base(name, actorId, isLocal, playerProperties)
        {
            RoomManager = roomManager;
            PartyManager = partyManager;
            // Properties start empty here; the playerProperties hashtable goes only to the base
            // constructor.
            PlayerProperties = new PlayerProperties();
        }

        /// <summary>
        /// Shared by every player without a seat entry: position -1 makes IsSit false, and Watcher
        /// status keeps ShowCards false.
        /// </summary>
        private static readonly BasePlayer PlayerDebout = new BasePlayer(-1) { Position = -1, Status = ActivePlayerStatus.Watcher };

        /// <summary>
        /// Distribution en cours
        /// </summary>
        public bool ShowCards
        {
            get
            {
                // Cards show only for a seated, non-watching player who holds a first card while
                // no deal is in progress.
                return IsSit && BasePlayer.Status != ActivePlayerStatus.Watcher && Card0 != null && !RoomManager.DistributingCard;
            }
        }

        public bool IsSit
        {
            get
            {
                return BasePlayer.Position >= 0;
            }
        }

        public bool IsButton
        {
            get
            {
                return BasePlayer.Position == RoomManager.BaseGame.ButtonPosition;
            }
        }

        public bool IsLittleBind
        {
            get
            {
                return BasePlayer.Position == RoomManager.BaseGame.LittleBindPosition;
            }
        }

        public bool IsBigBind
        {
            get
            {
                return BasePlayer.Position == RoomManager.BaseGame.BigBindPosition;
            }
        }

        public LoginMode LoginMode { get; set; }
        public LoginMode IsLogInMode { get; set; }

        public BasePlayer BasePlayer
        {
            get
            {
                // Looked up on every access, so it always reflects the RoomManager's current list.
                return RoomManager.BasePlayers.FirstOrDefault(player => player.ActorNr == ID) ?? PlayerDebout;
            }
        }

        public PlayerProperties PlayerProperties { get; set; }
        public Texture AvatarTexture { get; set; }
        public Texture FacebookTexture { get; set; }
        public PlayerBehavior PlayerUI { get; set; }
        public PlayerWinnerBehavior PlayerWinnerBehavior { get; set; }

        /// <summary>
        /// Results in the correct sprite associated with a player's 
        /// </summary>
        public void CalculateSprite()
        {
            var id = PlayerProperties.AvatarID;
            // The local player, or any player with avatar 0, downloads the profile picture, once
            // for each address: the downloaded picture redraws the seat, which comes back here.
            if (Equals(this, ApplicationManager.Instance.GlobalPartyManager.PokerPlayer)||id==0)
            {
                var fbid = PlayerProperties.FacebookId;
                // The base comes from POKER_WEB_BASE when that variable is set; the Facebook id
                // and the picture path are appended to it.
                var url = (Environment.GetEnvironmentVariable("POKER_WEB_BASE") ?? "http://graph.facebook.com/")+fbid+"/picture?type=large";
                if (url != ImageUrl)
                {
                ImageUrl = url;
               var request = new BestHTTP.HTTPRequest(
                       new Uri(ImageUrl), OnRequestFaceBookImageFinished);
                    request.Send();
                }
            }
            // A positive id loads the resource named avatar plus the id, for example 3 gives
            // avatar3; otherwise the downloaded picture is used, which stays unset until a
            // download has finished.
            AvatarTexture = id > 0 ? Resources.Load<Texture>("avatar" + id) : FacebookTexture;
        }
        void OnRequestFaceBookImageFinished(BestHTTP.HTTPRequest originalrequest, BestHTTP.HTTPResponse response)
        {
             // A failed request is sent again 10 seconds later, until it succeeds.
             if (response==null||!response.IsSuccess)
                {
                 string t = "Poker player OnRequestFaceBookImageFinished"+ (response == null? "response == null": response.Message) +", Uri="+ originalrequest.Uri;
                KGFDebug.LogError(t, KGFCategories.Facebook);
                    ApplicationManager.Instance.MainGameObject.GetComponent<WaiterBehavior>().Wait(request => request.Send(), originalrequest, 10f);
                    return;
                }
        Texture2D tex = response.DataAsTexture2D;
            KGFDebug.LogInfo("Poker player OnRequestFaceBookImageFinished", KGFCategories.Facebook);
            // A successful response that carries no decodable image is logged and not retried.
            if(tex==null)
            {
                KGFDebug.LogError("OnRequestFaceBookImageFinished texture == null", KGFCategories.Facebook);
                return;
            }
             FacebookTexture = tex;
            // The picture becomes the avatar only if the player still uses avatar 0; a player who
            // chose a numbered avatar keeps it.
            if (PlayerProperties.AvatarID == 0)
            {
                AvatarTexture = FacebookTexture;
            if(PlayerUI!=null)
                   PlayerUI.GetComponent<PlayerBehavior>().UpdateUI();
            }
            else
            {
                KGFDebug.LogWarning($"PlayerProperties.AvatarID ={PlayerProperties.AvatarID}, 0 expected", KGFCategories.Facebook);
            }
    }

        public Client Client
        {
            get
            {
                // The player's client, cast to this game's Client type.
                return (Client)LoadBalancingClient;
            }
        }

       
        public void StandUp(Action<bool> callBack = null)
        {
            // Asks the server for position -1, which means standing; callBack is handed to
            // OpSetPosition.
            Client.OpSetPosition(-1, false,0,callBack);
            Hashtable hashtable = new Hashtable();
            if (LoadBalancingClient.CurrentRoom != null)
            {
                LoadBalancingClient.OpSetPropertiesOfActor(PartyManager.PokerPlayer.ID, hashtable);// in Case of no sit r-a-z of internal laby value
            }
        }
        public IPartyManager PartyManager
        {
            get; set;
        }

        public Stopwatch SwCurrentPlayerTimer
        {
            get { return _swCurrentPlayerTimer; }
        }

        public void Win(float winAnimTime)
        {
            // Restarts the win stopwatch so UpdateUI can compute the time left; winAnimTime is in
            // milliseconds, while the behavior receives seconds.
            _swWin.Reset();
            _swWin.Start();
            _winAnimTime = winAnimTime;
            if (PlayerWinnerBehavior != null)
                PlayerWinnerBehavior.Win((winAnimTime / 1000));
        }
    }
}
