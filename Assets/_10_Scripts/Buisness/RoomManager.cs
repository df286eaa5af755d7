/*
 * Holds one room's client-side state: five card slots, the seat to take, a pending tournament win
 * and five pre-selected action toggles. Its UI properties look up a behaviour on
 * PartyManager.RoomGameObject on every read and return null when there is no room object. Most
 * event methods run their UI work only when GameBehaviorOk is true. Player actions go back to the
 * server through PartyManager.Client with OpCall, OpDrop and OpSetPosition. PartyManager must be
 * assigned before almost any member is used, because nearly all of them read it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._10_Scripts.Buisness.Interface;
using Assets._10_Scripts.Room;
using Assets.Scripts.Enums;
using Assets.Scripts.Sound;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using ClientServerCommuns.Serializable;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using System;
using Assets._10_Scripts.Main;

namespace Assets._10_Scripts.Buisness
{
    public class RoomManager
    {


        /// <summary>
        /// Creates only the empty BasePlayers list. PartyManager and BaseGame stay null until a
        /// caller assigns them.
        /// </summary>
        public RoomManager()
        {

            BasePlayers = new List<BasePlayer>();
        }

        public CardAssociation Card0 { get; set; }
        public CardAssociation Card1 { get; set; }
        public CardAssociation Card2 { get; set; }
        public CardAssociation Card3 { get; set; }
        public CardAssociation Card4 { get; set; }

        public IPartyManager PartyManager { get; set; }




        public List<BasePlayer> BasePlayers { get; set; }

        public short PositionToSit { get; set; }

        /// <summary>
        /// Casts each value in the room's player map to PokerPlayer. Every value must be a
        /// PokerPlayer, or the cast throws when the sequence is enumerated. Returns null when there
        /// is no room or no player map.
        /// </summary>
        public IEnumerable<PokerPlayer> PokerPlayers
        {
            get
            {
                if (Player.RoomReference == null) return null;
                if (Player.RoomReference.Players == null) return null;
                return Player.RoomReference.Players.Select(pair => (PokerPlayer) pair.Value);
            }
        }



        /// <summary>
        /// This and the next three properties call GetComponent on every read and keep no cached
        /// value.
        /// </summary>
        public WinTournamentDialogueBehavior WinTournamentDialogueBehavior
        {
            get
            {
                return PartyManager.RoomGameObject == null
                    ? null
                    : PartyManager.RoomGameObject.GetComponent<WinTournamentDialogueBehavior>();
            }
        }

        public GameBehavior GameBehavior
        {
            get
            {
                return PartyManager.RoomGameObject == null
                    ? null
                    : PartyManager.RoomGameObject.GetComponent<GameBehavior>();
            }
        }

        public TableAnimationBehavior TableAnimationBehavior
        {
            get
            {
                return PartyManager.RoomGameObject == null
                    ? null
                    : PartyManager.RoomGameObject.GetComponent<TableAnimationBehavior>();
            }
        }

        public PlacePlayerBehavior PlacePlayerBehavior
        {
            get
            {
                return PartyManager.RoomGameObject == null
                    ? null
                    : PartyManager.RoomGameObject.GetComponent<PlacePlayerBehavior>();
            }
        }
        public BaseGame BaseGame { get; set; }


        public PokerPlayer Player
        {
            get { return PartyManager.PokerPlayer; }
        }

        public bool IsPlayerTurn { get; set; }



        /// <summary>
        /// Assigns both managers to the dialogue before calling its Init. PositionToSit changes
        /// only when the dialogue is actually shown.
        /// </summary>
        public void ShowBuyInDialogue(PlayerBehavior placeToSit)
        {
            if (GameBehaviorOk())
            {
                var dialogue = MonoBehaviour.Instantiate(PartyManager.RoomGameObject.GetComponent<GameBehavior>().DialogueBuyInPrefab);
                dialogue.GetComponent<RectTransform>().SetParentFullSizeStrech(PartyManager.RoomGameObject.GetComponent<RectTransform>());
                dialogue.GetComponent<DialogueBuyInBehavior>().PartyManager = PartyManager;
                dialogue.GetComponent<DialogueBuyInBehavior>().RoomManager = this;
                dialogue.GetComponent<DialogueBuyInBehavior>().Init();
                PositionToSit = placeToSit.Position;
            }
        }

        /// <summary>
        /// Goes through the winner groups in descending key order. Every id is collected, including
        /// ids with no matching PokerPlayer and repeated ids. For example, {0:[3], 1:[3,5]} gives
        /// winners [3, 5, 3]. Win is called on each matching player, and the collected ids drive
        /// the money animation.
        /// </summary>
        public void Winner(Dictionary<int, int[]> winnerId, int winAnimationTime)
        {
            var winners = new List<int>();
            foreach (var win in winnerId.OrderByDescending(win => win.Key))
            {

                foreach (var winner in win.Value)
                {
                    var pokerWinner = PokerPlayers.FirstOrDefault(player => player.ID == winner);
                    if (pokerWinner != null)
                    {
                        pokerWinner.Win(winAnimationTime);
                    }
                    winners.Add(winner);

                }
            }
            // Clears every pre-selected action so none of them carries over to the next hand.
            ToggleParoleMem = ToggleSuivreMem = ToggleToutSuivreMem = ToggleSeCoucherMem = ToggleParoleCoucherMem = false;
            if (GameBehaviorOk())
            {
                GameBehavior.Win();
                PokerSoundManager.Instance.SoundBehaviour.PlayOneMoney();
                TableAnimationBehavior.MoneyToPlayer(winners.ToArray());
            }
        }

        public void StopWinAnim()
        {
            if (PlacePlayerBehavior != null)
            {
                PlacePlayerBehavior.StopWinAnim();
            }
        }

        public void PrepareTurnUI()
        {
            // The pre-selected actions are played when the local player's turn comes.
            var autoEnabled = PartyManager.PokerPlayer.BasePlayer.Status == ActivePlayerStatus.CurrentPlayer;
            if (autoEnabled)
            {
                ActionAuto();
            }
            // The UI refresh runs after any auto action, whether or not one was played.
            if (GameBehaviorOk())
            {
                GameBehavior.PrepareTurnUI();
            }
        }


        /// <summary>
        /// amountToCall is the current bet minus what the player already has on the table. With a
        /// bet of 200 and 200 on the table it is 0, so ToggleParoleCoucherMem calls. With 50 on the
        /// table it is 150, so the same toggle drops instead. The call toggles are checked before
        /// the drop toggles. All toggles are then cleared, so each pre-selection is used only once.
        /// </summary>
        private void ActionAuto()
        {
            var amountToCall =
                BaseGame.CurrentBet - Player.BasePlayer.OnTableAmount;
            if (ToggleParoleMem || ToggleSuivreMem || ToggleToutSuivreMem || (amountToCall == 0 && ToggleParoleCoucherMem))
            {
                OnCallClick();
            }
            else if (ToggleSeCoucherMem || ToggleParoleCoucherMem)
            {
                OnDropClick();
            }
            ToggleParoleMem = ToggleSuivreMem = ToggleToutSuivreMem = ToggleSeCoucherMem = ToggleParoleCoucherMem = false;

            if (GameBehaviorOk())
            {
                GameBehavior.ActionAuto();
            }


        }

        private void OnDropClick()
        {
            PartyManager.Client.OpDrop();
        }

 
        /// <summary>
        /// Sits the player at position 0 using the buy-in limits of the current BindID. If the
        /// buy-in is below the minimum, nothing is sent.
        /// </summary>
        public void AutoSit()
        {
            int bindId = PartyManager.GameProperty.BindID;
            var bind = ListBinds.Instance.ListeBind;


            // A missing key yields zero.
            long maxBuyIn = (long)bind[bindId].FirstOrDefault(el => el.Key == (byte)BindElementCode.MaxBuyIn).Value;
            long minBuyIn = (long)bind[bindId].FirstOrDefault(el => el.Key == (byte)BindElementCode.MinBuyIn).Value;

            // Buy-in is a quarter of the bankroll capped at the maximum buy-in, e.g. 1000 and
            // maximum 100 gives 100.
            long buyIn = Math.Min(Player.PlayerProperties.GlobalAmount / 4, maxBuyIn);

            // Happens when the bankroll is under 4 or the maximum is zero. For example, a bankroll
            // of 3 gives 3 / 4 = 0, so the whole 3 is offered and then checked against the
            // minimum.
            if (buyIn == 0)
            {
                buyIn = Player.PlayerProperties.GlobalAmount;
            }


            if (buyIn >= minBuyIn)
            {
                Player.Client.OpSetPosition(0, true, buyIn);
            }

        }
        /// <summary>
        /// Shows the win dialogue at once if the game UI is available. Otherwise it stores rank and
        /// amount and sets TournamentWinToShow so the win can be shown later.
        /// </summary>
        public void TournamentWin(int rank, long amount)
        {
            if (GameBehaviorOk())
            {
                var dialogue = MonoBehaviour.Instantiate(PartyManager.RoomGameObject.GetComponent<GameBehavior>().DialogueWinPrefab);
                dialogue.GetComponent<RectTransform>().SetParentFullSizeStrech(PartyManager.RoomGameObject.GetComponent<RectTransform>());
                dialogue.GetComponent<WinTournamentDialogueBehavior>().Show(rank, amount);
                TournamentWinToShow = false;
            }
            else
            {
                TournamentWinToShow = true;
                Rank = rank;
                Amount = amount;
            }
        }
        
        public int Rank { get; set; }
        public long Amount { get; set; }
        public bool TournamentWinToShow { get; set; }

        public void InsufisantAmount()
        {
            if (GameBehaviorOk())
            {
                GameBehavior.InsufisantAmount();
            }
        }

        /// <summary>
        /// Gates every UI call in this class. Each read of GameBehavior repeats the GetComponent
        /// lookup.
        /// </summary>
        bool GameBehaviorOk()
        {
            return GameBehavior != null && GameBehavior.Enabled;
        }

        public void MoneyToPot(int[] players)
        {
            if (GameBehaviorOk())
            {
                TableAnimationBehavior.MoneyToPot(players);
            }
        }

        public void DistributeCard()
        {
            if (GameBehaviorOk())
            {
                // Set only when the animation starts; nothing in this class sets it back to false.
                DistributingCard = true;
                TableAnimationBehavior.DistributeCard();
            }

        }

        public bool DistributingCard { get; set; }

        /// <summary>
        /// The five toggles are the player's pre-selected actions. ActionAuto consumes them, and
        /// both ActionAuto and Winner clear them.
        /// </summary>
        public bool ToggleParoleMem { get; set; }

        public bool ToggleParoleCoucherMem { get; set; }

        public bool ToggleSeCoucherMem { get; set; }

        public bool ToggleSuivreMem { get; set; }

        public bool ToggleToutSuivreMem { get; set; }



        #region Actions

        /// <summary>
        /// Sends the call action to the server; ActionAuto also uses it.
        /// </summary>
        public void OnCallClick()
        {
            PartyManager.Client.OpCall();
        }
        #endregion
    }
}
