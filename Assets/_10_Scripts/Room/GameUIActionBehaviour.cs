/*
 * Handles the player's table actions: stand up, go back to the lobby, drop, call, raise and the
 * private link dialog. Each action first disables GameBehavior's action buttons, so a second click
 * cannot send again until PrepareTurnUI re-enables them. Raising takes two clicks. The first opens
 * the slider and the second sends the amount that the slider handler stored in
 * GameBehavior.BetAmount. _gameBehavior is set in Start, so the handlers need Start to have run.
 */
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room {
    public class GameUIActionBehaviour : MonoBehaviour {
        public Slider SliderRaise;
        public GameObject TextRaise;
        public GameObject PrivateLinkDialoguePrefab;
        private GameBehavior _gameBehavior;
        private long _minRaise;
        private long _pas;
        private long _maxRaise;

        /// <summary>
        /// Reports visible only when the slider's CanvasGroup alpha is exactly 1. Setting it shows
        /// or hides the slider and its amount label together.
        /// </summary>
        internal bool SliderIsVisible {
            get {
                var visible = SliderRaise.GetComponent<CanvasGroup>();
                return visible.alpha == 1;
            }
            set {
                SliderRaise.GetComponent<CanvasGroup>().Visible(value);
                TextRaise.GetComponent<CanvasGroup>().Visible(value);

            }
        }

        public RoomManager RoomManager { get { return GetComponent<GameBehavior>().RoomManager; } }

        public IPartyManager PartyManager { get { return GetComponent<GameBehavior>().PartyManager; } }

        public void Start() {
            _gameBehavior = GetComponent<GameBehavior>();
        }

        public void OnStandUpClick() {
            _gameBehavior.ButtonsAreEnabled = false;
            PartyManager.PokerPlayer.StandUp();
        }

        public void OnLobbyClick()
        {
            _gameBehavior.ButtonsAreEnabled = false;
            PartyManager.PokerPlayer.StandUp(PartyManager.GotoSplashScreen);
        }


        public void OnDropClick() {
            _gameBehavior.ButtonsAreEnabled = false;
            PartyManager.Client.OpDrop();
        }

        public void OnCallClick() {
            _gameBehavior.ButtonsAreEnabled = false;
            RoomManager.OnCallClick();
        }

        /// <summary>
        /// Truncates the slider value to a whole number, then rounds it down to a multiple of _pas.
        /// With _pas at 1, as OnRaiseClick sets it, 1234 stays 1234.
        /// </summary>
        public void OnRaiseSilderChange() {
            long val = (int)SliderRaise.value;
            val = (val/_pas)*_pas;
            GetComponent<GameBehavior>().BetAmount = val;
            TextRaise.GetComponent<Text>().text = Util.ConvertMoneyToString(val);
        }

        public void OnButtonPivateLinkClick() {
            var dialogue = Instantiate(PrivateLinkDialoguePrefab);
            dialogue.GetComponent<RectTransform>().SetParentFullSizeStrech(GetComponent<RectTransform>());
           dialogue.GetComponent<DialoguePrivateLinkBehavior>().RomManager = RoomManager;
        }

        public void OnRaiseClick() {
       
            // First click: the slider runs from CurrentBet plus half the big blind up to the whole
            // stack, for example 200 + 100/2 = 250. It starts at that minimum, and BetAmount is
            // filled at once.
            if (!SliderIsVisible) {
                _minRaise = RoomManager.BaseGame.CurrentBet + (RoomManager.BaseGame.BigBind/2);
                _pas = 1;
                _maxRaise = PartyManager.PokerPlayer.BasePlayer.GameAmount;
                SliderRaise.minValue = _minRaise;
                SliderRaise.maxValue = _maxRaise;
                SliderRaise.value = _minRaise;
                SliderIsVisible = true;
                OnRaiseSilderChange();
            } else {
                // Second click: sends the stored BetAmount and hides the slider again.
                _gameBehavior.ButtonsAreEnabled = false;
                var val = GetComponent<GameBehavior>().BetAmount;
                PartyManager.Client.OpRaise(val);
                SliderIsVisible = false;
            }
        }


    }
}
