/*
 * Drives one seat of the poker table UI. It shows the seated PokerPlayer's avatar, name, chips,
 * hole cards, turn timer, drop overlay and an info box with the dealer button and bet. When the
 * seat is empty it shows a placeholder texture instead. Init lays out the overlays and the info
 * box, and UpdateUI redraws everything from Player, RoomManager and PartyManager, which must all
 * be set before it is called. Update runs every frame to show or hide cards and to animate the
 * timer. OnClick either asks for this seat or opens a dialogue about the player sitting in it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class PlayerBehavior : MonoBehaviour
    {
        public RectTransform ImageCardBack;
        /// <summary>
        /// Seat number sent to the server by OpSetPosition when an empty seat is clicked in a
        /// non-standard game.
        /// </summary>
        public short Position;
        public GameObject Card0;
        public GameObject Card1;
        public GameObject TextName;
        public GameObject TextAmount;
        public GameObject ImageBackGround;
        public GameObject ImageTimer;
        public GameObject ImageDrop;
        public GameObject RectInfo;
        public GameObject DialoguePropertyPrefab;
        public GameObject RectInfoPlayer129;
        public GameObject RectInfoPlayer3;
        public GameObject RectInfoPlayer4;
        public GameObject RectInfoPlayer5;
        public GameObject RectInfoPlayer6;
        public GameObject RectInfoPlayer7;
        public GameObject RectInfoPlayer8;
        /// <summary>
        /// Null means nobody sits here; most methods branch on that first.
        /// </summary>
        public Assets._10_Scripts.Buisness.PokerPlayer Player;
        public RawImage ImageAvatar;
        /// <summary>
        /// Set by the constructor but overwritten by CalcInfoPosition, so after Init it holds the
        /// info box's TxtInfo object.
        /// </summary>
        private GameObject _textInfo;
        private GameObject _imageDealer;
        private GameObject _imageToken;

        public PlayerBehavior(GameObject textInfo)
        {
            this._textInfo = textInfo;
        }

        public Assets._10_Scripts.Buisness.RoomManager RoomManager { get; set; }
        /// <summary>
        /// Index that picks which template rect the info box copies in CalcInfoPosition.
        /// </summary>
        public int ScreenPosition { get; set; }
        public Assets._10_Scripts.Buisness.Interface.IPartyManager PartyManager { get; set; }
        /// <summary>
        /// While false, UpdateUI does nothing.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The cards and the card back start hidden. The drop and timer overlays take the avatar's
        /// RectTransform as their template place. Then the info box gets its position.
        /// </summary>
        public void Init()
        {
            this.HideCards();

            this.ImageDrop.GetComponent<RectTransform>().ClonePlace(this.ImageAvatar.GetComponent<RectTransform>());
            this.ImageTimer.GetComponent<RectTransform>().ClonePlace(this.ImageAvatar.GetComponent<RectTransform>());
            this.ImageCardBack.GetComponent<CanvasGroup>().Visible(false);

            this.CalcInfoPosition();
            this.SetImagePosition();
        }

        private void SetImagePosition()
        {
        }

        /// <summary>
        /// Caches the text, dealer and token objects from RectInfo's RectInfoBehavior, which
        /// UpdateTexts then writes to. It then copies the template for ScreenPosition. Positions 0,
        /// 1 and 8 share RectInfoPlayer129, and positions 2 to 7 use the template numbered one
        /// higher: for example, 4 copies RectInfoPlayer5. Any other value leaves the box where it
        /// is.
        /// </summary>
        private void CalcInfoPosition()
        {
            this._textInfo = this.RectInfo.GetComponent<RectInfoBehavior>().TxtInfo;
            this._imageDealer = this.RectInfo.GetComponent<RectInfoBehavior>().ImageDealer;
            this._imageToken = this.RectInfo.GetComponent<RectInfoBehavior>().ImageToken;

            switch (this.ScreenPosition)
            {
                case 0:
                case 1:
                case 8:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer129.GetComponent<RectTransform>());
                    break;
                case 2:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer3.GetComponent<RectTransform>());
                    break;
                case 3:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer4.GetComponent<RectTransform>());
                    break;
                case 4:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer5.GetComponent<RectTransform>());
                    break;
                case 5:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer6.GetComponent<RectTransform>());
                    break;
                case 6:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer7.GetComponent<RectTransform>());
                    break;
                case 7:
                    this.RectInfo.GetComponent<RectTransform>()
                        .ClonePlace(this.RectInfoPlayer8.GetComponent<RectTransform>());
                    break;
            }
        }

        /// <summary>
        /// The order matters. Draw sets the avatar first, then CalcInfoPosition refreshes the
        /// cached objects that UpdateTexts needs. The timer is cleared only when no timer runs, so
        /// a running timer is left to AnimateTimer. The player's own UpdateUI runs last.
        /// </summary>
        public void UpdateUI()
        {
            if (this.Enabled)
            {
                this.Draw();
                this.CalcInfoPosition();
                this.UpdateTexts();

                if (this.Player == null || this.Player.PlayTimer == false)
                {
                    this.ImageTimer.GetComponent<Image>().fillAmount = 0;
                }

                // The drop overlay shows only for a seated player whose status is Droped.
                this.ImageDrop.GetComponent<CanvasGroup>().alpha = this.Player != null &&
                                                                   this.Player.BasePlayer.Status ==
                                                                   ActivePlayerStatus.Droped
                    ? 1
                    : 0;

                this.DrawBackCard();

                if (this.Player != null)
                {
                    this.Player.UpdateUI();
                }
            }
        }

        /// <summary>
        /// Runs every frame. While PlayTimer is true, a new AnimateTimer coroutine starts each
        /// frame; each one sets the fill once, so the fill follows the stopwatch frame by frame.
        /// </summary>
        public void Update()
        {
            if (this.Player != null && this.Player.ShowCards)
            {
                this.ShowCards();
            }
            else
            {
                this.HideCards();
            }

            if (this.Player != null && this.Player.PlayTimer)
            {
                this.StartCoroutine(this.AnimateTimer());
            }
        }

        /// <summary>
        /// While cards are being dealt the card back is left as it is. Otherwise it shows only for
        /// a seated player who is not the local player (ActorNr compared with
        /// RoomManager.Player.ID), and only when at least two players sit.
        /// </summary>
        private void DrawBackCard()
        {
            if (this.RoomManager.DistributingCard == false)
            {
                if (this.Player == null || this.Player.IsSit == false ||
                    this.Player.BasePlayer.ActorNr == this.RoomManager.Player.ID ||
                    this.RoomManager.PokerPlayers.Count(player => player.IsSit) < 2)
                {
                    this.ImageCardBack.GetComponent<CanvasGroup>().Visible(false);
                }
                else
                {
                    this.ImageCardBack.GetComponent<CanvasGroup>().Visible(true);
                }
            }
        }

        /// <summary>
        /// Every value defaults to empty, so an empty seat clears both texts and hides the dealer
        /// and token images.
        /// </summary>
        private void UpdateTexts()
        {
            var amount = string.Empty;
            var name = string.Empty;
            var displayDealerJeton = false;
            var txtInfo = string.Empty;

            if (this.Player != null)
            {
                amount = Util.ConvertMoneyToString(this.Player.BasePlayer.GameAmount);
                name = this.Player.PlayerProperties.FirstName;

                // The dealer button and the bet text appear only when at least two players in the
                // room have a Position of 0 or more.
                if (this.Player.RoomReference.Players.Count(pair => ((Buisness.PokerPlayer)pair.Value).BasePlayer.Position >= 0) >= 2)
                {
                    displayDealerJeton = this.Player.IsButton;

                    txtInfo = this.CalcTextInfo();
                }
            }

            this.TextAmount.GetComponent<Text>().text = amount;
            this.TextName.GetComponent<Text>().text = name;
            this._imageDealer.GetComponent<CanvasGroup>().Visible(displayDealerJeton);
            // The token image shows exactly when there is bet text, so an empty result from
            // CalcTextInfo hides it.
            this._imageToken.GetComponent<CanvasGroup>().Visible(txtInfo != string.Empty);
            this._textInfo.GetComponent<Text>().text = txtInfo;
        }

        /// <summary>
        /// A player who is all in gets the localized "ALLIN" text instead of an amount. Otherwise a
        /// positive OnTableAmount is formatted as money. A zero or negative amount gives an empty
        /// string.
        /// </summary>
        private string CalcTextInfo()
        {
            var txtInfo = new StringBuilder();

            if (this.Player.BasePlayer.Status == ActivePlayerStatus.AllIn)
            {
                txtInfo.Append(I2.Loc.ScriptLocalization.Get("ALLIN"));
            }
            else if (this.Player.BasePlayer.OnTableAmount > 0)
            {
                txtInfo.Append(Util.ConvertMoneyToString(this.Player.BasePlayer.OnTableAmount));
            }

            return txtInfo.ToString();
        }

        /// <summary>
        /// A click on an empty seat while the local player has no seat (Position -1) asks for a
        /// buy-in in a standard game. In other game types it requests the seat directly. A click on
        /// an occupied seat opens the player's property dialogue stretched over the application
        /// screen. A click on an empty seat while the local player is already seated does nothing.
        /// </summary>
        public void OnClick()
        {
            if (this.Player == null && this.PartyManager.PokerPlayer.BasePlayer.Position == -1)
            {
                if (this.PartyManager.GameProperty.GameType == GameType.Standard)
                {
                    this.RoomManager.ShowBuyInDialogue(this);
                }
                else
                {
                    this.PartyManager.Client.OpSetPosition(this.Position, false, 0, null);
                }
            }
            else if (this.Player != null)
            {
                var dialoguePropertyDialogue = Instantiate(this.DialoguePropertyPrefab);
                dialoguePropertyDialogue.GetComponent<RectTransform>()
                    .SetParentFullSizeStrech(Buisness.ApplicationManager.Instance.Screen.GetComponent<RectTransform>());
                dialoguePropertyDialogue.GetComponent<Main.DialoguePropertyBehavior>().Show(this.Player);
            }
        }

        /// <summary>
        /// An empty seat hides its cards and clears its timer. Once a tournament has started it
        /// always shows "vide". Otherwise it shows "sit" only when the local player's Position is
        /// -1 or lower, and "vide" when the local player is seated.
        /// </summary>
        public void Draw()
        {
            if (this.Player == null)
            {
                this.HideCards();
                this.StopTimer();

                if (this.PartyManager.GameProperty.GameType == GameType.Tounament &&
                    this.RoomManager.BaseGame.TournamentStarted)
                {
                    this.ImageAvatar.texture = Resources.Load<Texture>("vide");
                    return;
                }

                this.ImageAvatar.texture = Resources.Load<Texture>(this.PartyManager.PokerPlayer.BasePlayer.Position > -1 ? "vide" : "sit");
            }

            if (this.Player != null)
            {
                this.Player.CalculateSprite();
                this.ImageAvatar.texture = this.Player.AvatarTexture;
            }
        }

        /// <summary>
        /// Needs a non-null Player with both Card0 and Card1 set.
        /// </summary>
        private void ShowCards()
        {
            this.Card0.GetComponent<RawImage>().texture = this.Player.Card0.ImageTexture;
            this.Card1.GetComponent<RawImage>().texture = this.Player.Card1.ImageTexture;

            this.Card0.GetComponent<CanvasGroup>().alpha = 1;
            this.Card1.GetComponent<CanvasGroup>().alpha = 1;
        }

        private void HideCards()
        {
            this.Card0.GetComponent<CanvasGroup>().alpha = 0;
            this.Card1.GetComponent<CanvasGroup>().alpha = 0;
        }

        public void StopTimer()
        {
            this.ImageTimer.GetComponent<Image>().fillAmount = 0;
        }

        /// <summary>
        /// The fill is elapsed time over allowed time. For example, 1500 ms elapsed of 6000 ms
        /// gives 0.25. Anything past the limit is clamped to 1, a full ring.
        /// </summary>
        private IEnumerator AnimateTimer()
        {
            var fill = (float) this.Player.SwCurrentPlayerTimer.ElapsedMilliseconds /
                       (float) this.Player.RemaningTimeToPlay;
            if (fill > 1)
            {
                fill = 1;
            }

            this.ImageTimer.GetComponent<Image>().fillAmount = fill;

            yield return new WaitForSeconds(0.2f);
        }
    }
}
