/*
 * Drives the poker table screen. Turning Enabled on shows the canvas, passes the flag to
 * PlacePlayerBehavior and runs Init, which collects the five board-card images and the five
 * pre-action toggles. UpdateUI redraws the seats, board cards, pot and turn controls from
 * RoomManager and PartyManager. PrepareTurnUI and PrepareButtons choose between check, call and
 * all-in, and drop toggle choices that no longer fit the bet. The toggles are kept mutually
 * exclusive, and their states are copied into RoomManager so RestoreMemorizeScreenChange can put
 * them back. Init must run before UpdateUI or any toggle handler, because it fills the card array
 * and the toggle fields.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room {
    public class GameBehavior : MonoBehaviour {
        /// <summary>
        /// Filled by Init in board order, index 0 to 4, so HideCards can loop over all five cards.
        /// </summary>
        private readonly GameObject[] _imageCards = new GameObject[5];
        private bool _enabled;
        /// <summary>
        /// Amount the player had to pay when the "Suivre" toggle was ticked. PrepareButtons
        /// compares it with the current amount so a pre-selected call is dropped when the bet
        /// changes.
        /// </summary>
        private long _memToBet;
        private Toggle _toggleSuivre;
        private Toggle _toggleParole;
        /// <summary>
        /// All five pre-action toggles, rebuilt on every Init. Used to clear them together or to
        /// turn off all but one.
        /// </summary>
        private List<Toggle> _lstToggle;
        private Toggle _toggleToutSuivre;
        private Toggle _toggleSeCoucher;
        private Toggle _toggleParoleCoucher;
        public GameObject DialogueBuyInPrefab;
        public GameObject DialogueWinPrefab;
        public GameObject ImageCard0;
        public GameObject ImageCard1;
        public GameObject ImageCard2;
        public GameObject ImageCard3;
        public GameObject ImageCard4;
        public GameObject ImageCoinRouge;
        public GameObject TextPot;
        public GameObject ImagePot;
        public GameObject ButtonRaise;
        public GameObject ButtonDrop;
        public GameObject ButtonCall;
        public GameObject TextCall;
        public GameObject ButtonsWaitingTurn;
        public GameObject BouttonsCurrentPlayer;
        public GameObject TextCallAmount;
        public GameObject ButtonParole;
        public GameObject ButtonSuivre;
        public GameObject ButtonToutSuivre;
        public GameObject ButtonSeCoucher;
        public GameObject ButtonParoleCoucher;
        public GameObject ButtonLienPrive;
        public GameObject TextSuivre;
        public long BetAmount { get; set; }
        public RoomManager RoomManager { get; set; }

        public IPartyManager PartyManager { get; set; }


        public bool Enabled {
            get { return _enabled; }
            // Each switch to true re-runs Init, so cards are hidden, action buttons are disabled
            // and the toggle list is rebuilt each time the table is shown.
            set {
                _enabled = value;
                GetComponent<CanvasGroup>().Visible(_enabled);
                GetComponent<PlacePlayerBehavior>().Enabled = _enabled;
                if (_enabled) {
                    Init();
                }
            }
        }

        public void Init() {
            _imageCards[0] = ImageCard0;
            _imageCards[1] = ImageCard1;
            _imageCards[2] = ImageCard2;
            _imageCards[3] = ImageCard3;
            _imageCards[4] = ImageCard4;
            // Runs after the array is filled. Before that the slots are null.
            HideCards();
            ButtonsAreEnabled = false;
            TextCallAmount.GetComponent<CanvasGroup>().Visible(false);
            GetComponent<GameUIActionBehaviour>().SliderIsVisible = false;
            _lstToggle = new List<Toggle>();
            // Each toggle is a child named "Toggle" under its button. The assignment inside Add
            // stores the field and lists the toggle in one step.
            _lstToggle.Add(_toggleSuivre =
                ButtonSuivre.GetComponent<RectTransform>().FindChild("Toggle").GetComponent<Toggle>());
            _lstToggle.Add(_toggleParole =
                ButtonParole.GetComponent<RectTransform>().FindChild("Toggle").GetComponent<Toggle>());
            _lstToggle.Add(_toggleToutSuivre =
                ButtonToutSuivre.GetComponent<RectTransform>().FindChild("Toggle").GetComponent<Toggle>());
            _lstToggle.Add(_toggleSeCoucher =
                ButtonSeCoucher.GetComponent<RectTransform>().FindChild("Toggle").GetComponent<Toggle>());
            _lstToggle.Add(_toggleParoleCoucher =
                ButtonParoleCoucher.GetComponent<RectTransform>().FindChild("Toggle").GetComponent<Toggle>());
        }

        private void HideCards() {
            foreach (var imageCard in _imageCards)
                imageCard.GetComponent<CanvasGroup>().Visible(false);
        }

        /// <summary>
        /// Does nothing while the table is disabled.
        /// </summary>
        public void UpdateUI() {
            if (_enabled) {
                // Re-maps seats first, so each PlayerBehavior refreshed below already points at
                // the right player.
                PartyManager.RoomGameObject.GetComponent<PlacePlayerBehavior>().PlacePlayer();
                // cards
                DrawCard(ImageCard0, RoomManager.Card0);
                DrawCard(ImageCard1, RoomManager.Card1);
                DrawCard(ImageCard2, RoomManager.Card2);
                DrawCard(ImageCard3, RoomManager.Card3);
                DrawCard(ImageCard4, RoomManager.Card4);

                // pot
                TextPot.GetComponent<Text>().text = RoomManager.BaseGame.AmountOnTheTable > 0
                    ? Util.ConvertMoneyToString(RoomManager.BaseGame.AmountOnTheTable)
                    : string.Empty;
                // With an empty pot, both the pot text and the pot image are hidden.
                ImagePot.GetComponent<CanvasGroup>().Visible(RoomManager.BaseGame.AmountOnTheTable > 0);

                foreach (var playerGameObject in PartyManager.RoomGameObject.GetComponent<PlacePlayerBehavior>().PlayersGameObjects)
                    playerGameObject.GetComponent<PlayerBehavior>().UpdateUI();

                PrepareTurnUI();

                // Shown only for a private game that already has a non-empty short link.
                ButtonLienPrive.GetComponent<CanvasGroup>()
                    .Visible(!string.IsNullOrEmpty(RoomManager.BaseGame.ShortLink) && PartyManager.GameProperty.Private);

                if (RoomManager.TournamentWinToShow)
                    RoomManager.TournamentWin(RoomManager.Rank, RoomManager.Amount);
            }
        }

        /// <summary>
        /// Shows the card texture for a card numbered 0 to 51. A null card, or any number of 52 or
        /// more, hides the slot.
        /// </summary>
        private static void DrawCard(GameObject imageCard, CardAssociation cardAssociation) {
            if (cardAssociation != null && cardAssociation.Number < 52) {
                imageCard.GetComponent<RawImage>().texture = cardAssociation.ImageTexture;
                imageCard.GetComponent<CanvasGroup>().Visible(true);
            } else {
                imageCard.GetComponent<CanvasGroup>().Visible(false);
            }
        }


        /// <summary>
        /// Chooses the label of the call button. Check when nothing is owed or it is not the
        /// player's turn. Call plus the amount when the debt is below the stack. All-in with the
        /// whole stack otherwise, which also disables the raise button. That disabling runs after
        /// ButtonsAreEnabled, so it wins for this refresh.
        /// </summary>
        public void PrepareTurnUI() {
            var isPlayerTurn = PartyManager.PokerPlayer.BasePlayer.Status == ActivePlayerStatus.CurrentPlayer;

            PrepareButtons(isPlayerTurn);
            ButtonsAreEnabled = isPlayerTurn;

            // Amount still owed this round. For example, CurrentBet 400 with 100 already on the
            // table gives 300.
            var mustBet = RoomManager.BaseGame.CurrentBet - RoomManager.Player.BasePlayer.OnTableAmount;
            var behaviour = GetComponent<GameUIActionBehaviour>();
            if (!isPlayerTurn) {
                behaviour.SliderIsVisible = false;
                ImageCoinRouge.GetComponent<CanvasGroup>().Visible(false);
            } else {
                ImageCoinRouge.GetComponent<CanvasGroup>().Visible(true);
            }
            if (mustBet == 0 || !isPlayerTurn) {
                TextCall.GetComponent<Text>().text = ScriptLocalization.Get(I2TranslationConst.Check);
                TextCallAmount.GetComponent<CanvasGroup>().Visible(false);
            } else {
                // Example: owing 300 with a stack of 1000 gives "Call 300". Owing 300 with a stack
                // of 250 gives all-in for 250.
                if (mustBet < PartyManager.PokerPlayer.BasePlayer.GameAmount) {
                    TextCall.GetComponent<Text>().text = ScriptLocalization.Get(I2TranslationConst.Call);
                    TextCallAmount.GetComponent<Text>().text = Util.ConvertMoneyToString(mustBet);
                } else {
                    TextCall.GetComponent<Text>().text = ScriptLocalization.Get("ALLIN");
                    TextCallAmount.GetComponent<Text>().text = Util.ConvertMoneyToString(PartyManager.PokerPlayer.BasePlayer.GameAmount);
                    ButtonRaise.GetComponent<Button>().enabled = false;
                }
                TextCallAmount.GetComponent<CanvasGroup>().Visible(true);
            }
        }

        /// <summary>
        /// Any pre-selected toggle disables the action buttons. "Parole coucher" does so in either
        /// branch, whether or not anything is owed. Every toggle is then cleared, so each
        /// pre-selection is used once.
        /// </summary>
        public void ActionAuto() {
            var mustBet = RoomManager.BaseGame.CurrentBet - RoomManager.Player.BasePlayer.OnTableAmount;
            if (_toggleParole.isOn || _toggleSuivre.isOn || _toggleToutSuivre.isOn ||
                (mustBet == 0 && _toggleParoleCoucher.isOn)) {
                ButtonsAreEnabled = false;
            } else if (_toggleSeCoucher.isOn || _toggleParoleCoucher.isOn) {
                ButtonsAreEnabled = false;
            }
            foreach(var tog in _lstToggle)
                tog.isOn = false;
        }

        /// <summary>
        /// Clears every pre-selection when a hand is won.
        /// </summary>
        public void Win() {
            foreach (var toggle in _lstToggle)
                toggle.isOn = false;
        }

        /// <summary>
        /// Keeps the owed amount at the moment of ticking. For example, ticked at 300, then a raise
        /// makes it 600: PrepareButtons unticks it.
        /// </summary>
        public void OnToogleSuivreChange() {
            if (_toggleSuivre.isOn) {
                _memToBet = RoomManager.BaseGame.CurrentBet - RoomManager.Player.BasePlayer.OnTableAmount;
                DesactiveToggleBut(_toggleSuivre);
            }
        }

        public void OnToogleParoleChange() {
            OnToogleChange(_toggleParole);
        }


        public void OnToogleParoleCoucherChange() {
            OnToogleChange(_toggleParoleCoucher);
        }


        public void OnToogleSeCoucherChange() {
            OnToogleChange(_toggleSeCoucher);
        }


        public void OnToogleToutSuivreChange() {
            OnToogleChange(_toggleToutSuivre);
        }

        /// <summary>
        /// Shared handler for the toggles that need no extra state. Only ticking acts. Unticking
        /// leaves the others as they are.
        /// </summary>
        private void OnToogleChange(Toggle toggle) {
            if (toggle.isOn) {
                DesactiveToggleBut(toggle);
            }
        }

        /// <summary>
        /// Turns off every toggle except the one given, which keeps the pre-selections exclusive.
        /// It then saves the new states to RoomManager.
        /// </summary>
        private void DesactiveToggleBut(Toggle toggleNotDesacivate) {
            foreach (var toggle in _lstToggle.Where(toggle => toggle != toggleNotDesacivate)) {
                toggle.isOn = false;
            }
            MemorizeBeforeScreenChange();
        }

        /// <summary>
        /// Picks which button panel shows, and clears toggle choices that the current debt makes
        /// invalid.
        /// </summary>
        private void PrepareButtons(bool isPlayerTurn) {
            var buttonWaiting = ButtonsWaitingTurn.GetComponent<CanvasGroup>();
            var buttonInPlay = BouttonsCurrentPlayer.GetComponent<CanvasGroup>();

            // The waiting buttons show only for a player with status WaitingHisTurn whose turn it is not.
            var canPlay = !isPlayerTurn && RoomManager.Player.BasePlayer.Status == ActivePlayerStatus.WaitingHisTurn;
            buttonWaiting.Visible(canPlay);
            buttonInPlay.Visible(isPlayerTurn);

            var mustBet = RoomManager.BaseGame.CurrentBet - RoomManager.Player.BasePlayer.OnTableAmount;

            // While waiting, "Parole" is offered only when nothing is owed, and "Suivre" only when
            // something is.
            if (!isPlayerTurn) {
                ButtonParole.GetComponent<CanvasGroup>().Visible(mustBet == 0);
                ButtonSuivre.GetComponent<CanvasGroup>().Visible(mustBet != 0);
            } else {
                // On the player's turn, raise is only shown when the stack is larger than the
                // amount owed.
                ButtonRaise.GetComponent<CanvasGroup>()
                    .Visible(RoomManager.Player.BasePlayer.GameAmount > mustBet);
            }

            // A positive debt clears "Parole". Zero or a negative debt clears "Suivre".
            if (mustBet > 0) {
                _toggleParole.isOn = false;
            } else {
                _toggleSuivre.isOn = false;
            }
            if (mustBet > 0)
                TextSuivre.GetComponent<Text>().text = ScriptLocalization.Get(I2TranslationConst.Call) +
                                                       Util.ConvertMoneyToString(mustBet);

            // Drops a pre-selected call when the amount to call differs from the one stored when
            // it was ticked.
            if (_toggleSuivre.isOn && mustBet != _memToBet)
                _toggleSuivre.isOn = false;
            if (_toggleParole.isOn && mustBet > 0)
                _toggleParole.isOn = false;
        }

        /// <summary>
        /// Copies the toggle states into RoomManager so they outlive this screen.
        /// RestoreMemorizeScreenChange reads them back in the same field order.
        /// </summary>
        public void MemorizeBeforeScreenChange() {
            RoomManager.ToggleParoleMem = _toggleParole.isOn;
            RoomManager.ToggleParoleCoucherMem = _toggleParoleCoucher.isOn;
            RoomManager.ToggleSeCoucherMem = _toggleSeCoucher.isOn;
            RoomManager.ToggleSuivreMem = _toggleSuivre.isOn;
            RoomManager.ToggleToutSuivreMem = _toggleToutSuivre.isOn;
        }

        public void RestoreMemorizeScreenChange() {
            _toggleParole.isOn = RoomManager.ToggleParoleMem;
            _toggleParoleCoucher.isOn = RoomManager.ToggleParoleCoucherMem;
            _toggleSeCoucher.isOn = RoomManager.ToggleSeCoucherMem;
            _toggleSuivre.isOn = RoomManager.ToggleSuivreMem;
            _toggleToutSuivre.isOn = RoomManager.ToggleToutSuivreMem;
        }

        /// <summary>
        /// Setting enables or disables drop, raise and call together. Reading only checks the drop
        /// button.
        /// </summary>
        public bool ButtonsAreEnabled {
            set {
                ButtonDrop.GetComponent<Button>().enabled = value;
                ButtonRaise.GetComponent<Button>().enabled = value;
                ButtonCall.GetComponent<Button>().enabled = value;
            }
            get { return ButtonDrop.GetComponent<Button>().enabled; }
        }

        /// <summary>
        /// Shows a localized error box for an amount that is too small.
        /// </summary>
        public void InsufisantAmount() {
            var message = ScriptLocalization.Get(I2TranslationConst.InsuffisanteAmount);
            var title = ScriptLocalization.Get(I2TranslationConst.Error);
            MessageBox.Show(message, title, null);
        }
    }
}
