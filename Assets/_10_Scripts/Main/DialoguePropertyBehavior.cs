/*
 * Fills a player profile dialog from a PokerPlayer: avatar, name, level, best hand cards, hand
 * statistics, max pot, ids and an experience bar. Show(player) stores the player, and Show()
 * records the Level widget's original position once before Init redraws everything. This lets a
 * later redraw for the main player move Level back after it was shifted for another player.
 * Picture and name controls appear only when the shown player's PokerUserId matches the global
 * party manager's player. Closing the dialog first sends a changed, non-empty name for that
 * player, then destroys the dialog.
 */
using System;
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    public class DialoguePropertyBehavior : MonoBehaviour
    {
        public UnityEngine.GameObject PlayerImage;
        public UnityEngine.GameObject ChangePicture;
        public UnityEngine.GameObject ChangeName;
        public UnityEngine.GameObject Level;
        public UnityEngine.GameObject Card1;
        public UnityEngine.GameObject Card2;
        public UnityEngine.GameObject Card3;
        public UnityEngine.GameObject Card4;
        public UnityEngine.GameObject Card5;
        public UnityEngine.GameObject TextBestHand;
        public UnityEngine.GameObject TextNbMainsJouees;
        public UnityEngine.GameObject TextNbMainsRemporte;
        public UnityEngine.GameObject TextMaxPot;
        public UnityEngine.GameObject TextIdJoueur;
        public UnityEngine.GameObject TextIdMachine;
        public UnityEngine.UI.Image ProgressBarLevel;
        /// <summary>
        /// Set only by Show(PokerPlayer). Init, IsMainPlayer, ShowImage and SaveName all read
        /// through it, so calling them before a player is given throws a NullReferenceException.
        /// </summary>
        private PokerPlayer _player;
        public UnityEngine.GameObject DialogueAvatarPrefab;
        public UnityEngine.UI.Text TextLevel;
        public UnityEngine.UI.InputField NameInput;
        public UnityEngine.UI.Text NameText;
        public Boolean IsInEditMode = false;
        private UnityEngine.Vector3 _memPositionLevel;
        private UnityEngine.Vector3 _memPositionLevelAnchored;
        /// <summary>
        /// Ensures the Level position is captured only on the first Show, before Init has ever
        /// moved it.
        /// </summary>
        private bool _memPositionLevelDone;

        // Use this for initialization
        public void Start()
        {
        }

        public void Show(PokerPlayer player)
        {
            _player = player;
            Show();
        }

        public void Show()
        {
            // Capturing on a later call could store the shifted position used for other players,
            // so the main player's layout could no longer be restored.
            if (!_memPositionLevelDone)
            {
                _memPositionLevelDone = true;
                _memPositionLevel = Level.transform.position;
                _memPositionLevelAnchored = Level.GetComponent<RectTransform>().anchoredPosition;
            }
            Init();
        }

        public void OnButtonAvatarsClick()
        {
            var dialogue = UnityEngine.Object.Instantiate(DialogueAvatarPrefab);
            dialogue.GetComponent<RectTransform>()
                .SetParentFullSizeStrech(GetComponent<RectTransform>());
            dialogue.GetComponent<DialogueAvatarBehavior>().MyDialoguePropertyBehavior = this;
        }

        public void Update()
        {
        }

        bool IsMainPlayer
        {
            get
            {
                // The dialog is treated as the local player's own profile when its id matches the
                // player held by the global party manager.
                return _player.PlayerProperties.PokerUserId ==
                       ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.PokerUserId;
            }
        }

        void Init()
        {
            // Slot order matches Cards indexes 0 to 4 used in the loop below.
            var cardsGameObject = new[] {Card1, Card2, Card3, Card4, Card5};
            // Preloaded with the current first name; SaveName compares the edited text against
            // that name.
            NameInput.text = _player.PlayerProperties.FirstName;
            ShowImage();
            if (IsMainPlayer)
            {
                ChangePicture.GetComponent<CanvasGroup>().Visible(true);
                ChangeName.GetComponent<CanvasGroup>().Visible(true);
                Level.transform.position = _memPositionLevel;
                Level.GetComponent<RectTransform>().anchoredPosition = _memPositionLevelAnchored;
            }
            else
            {
                ChangePicture.GetComponent<CanvasGroup>().Visible(false);
                ChangeName.GetComponent<CanvasGroup>().Visible(false);
                // For other players, Level takes the spot of the hidden name button. Only the
                // world position is set here, while the main-player branch restores both position
                // and anchored position.
                Level.transform.position = ChangeName.transform.position;
            }
            TextLevel.text = I2.Loc.ScriptLocalization.Get(I2TranslationConst.Level) + " " +
                             _player.PlayerProperties.Level;
            // When the first two card values are equal, all five card images and the best hand
            // text are hidden instead of drawn.
            if (_player.PlayerProperties.Cards[0] == _player.PlayerProperties.Cards[1])
            {
                foreach (var card in cardsGameObject)
                {
                    card.GetComponent<CanvasGroup>().alpha = 0;
                    TextBestHand.GetComponent<CanvasGroup>().alpha = 0;
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    cardsGameObject[i].GetComponent<CanvasGroup>().alpha = 1;
                    var card =
                        CardMapping.CardsList.FirstOrDefault(el => el.Number == _player.PlayerProperties.Cards[i]);
                    if (card != null)
                    {
                        cardsGameObject[i].GetComponent<RawImage>().texture = card.ImageTexture;
                    }
                }
                TextBestHand.GetComponent<CanvasGroup>().alpha = 1;
                TextBestHand.GetComponent<Text>().text = _player.PlayerProperties.HandDescription;
            }
            // With zero played hands, both statistics texts are hidden and the text update below
            // is skipped, which also avoids dividing by zero.
            TextNbMainsJouees.GetComponent<CanvasGroup>().alpha = _player.PlayerProperties.NbPlayedHand == 0 ? 0 : 1;
            TextNbMainsRemporte.GetComponent<CanvasGroup>().alpha = _player.PlayerProperties.NbPlayedHand == 0 ? 0 : 1;
            if (_player.PlayerProperties.NbPlayedHand != 0)
            {
                TextNbMainsJouees.GetComponent<Text>().text =
                    string.Format("{0:n0}", _player.PlayerProperties.NbPlayedHand);
                // With 40 hands won out of 160 played, the text reads "40 (25.00%)"; n0 and n2 add
                // culture group separators.
                TextNbMainsRemporte.GetComponent<Text>().text =
                    string.Format("{0:n0} ({1:n2}%)", _player.PlayerProperties.NbWinnedHand,
                        _player.PlayerProperties.NbWinnedHand/(float) _player.PlayerProperties.NbPlayedHand*100);
            }
            TextMaxPot.GetComponent<Text>().text = Util.ConvertMoneyToString(_player.PlayerProperties.MaxPot);
            TextIdJoueur.GetComponent<Text>().text = _player.PlayerProperties.PokerUserId.ToString();
            TextIdMachine.GetComponent<Text>().text = ApplicationManager.Instance.DeviceUniqueIdentifier;
            // When NextLevelXp is zero, the fill is left unchanged. Otherwise, for example, Xp 300
            // of 1200 gives a fill of 0.25.
            if (_player.PlayerProperties.NextLevelXp != 0)
            {
                ProgressBarLevel.fillAmount = _player.PlayerProperties.Xp/(float) _player.PlayerProperties.NextLevelXp;
            }
        }

        public void ShowImage()
        {
            PlayerImage.GetComponent<RawImage>().texture = _player.AvatarTexture;
        }

        public void SaveName()
        {
            // Empty text never overwrites the name, and other players' names can never be saved
            // from this dialog.
            if (!String.IsNullOrEmpty(NameInput.text) && IsMainPlayer)
            {
                var firstName = _player.PlayerProperties.FirstName;
                if (NameInput.text != firstName)
                {
                    // Called only when the text differs from the name loaded in Init, so an
                    // unchanged name sends nothing.
                    ApplicationManager.Instance.SaveName(NameInput.text);
                }
            }
        }

        public void OnButtonCloseClick()
        {
            SaveName();
            // SaveName must run before Destroy, while the input field still holds the edited text.
            Destroy(gameObject);
        }

        public void OnButtonEditNameClick()
        {
            // Focuses the field and opens it for typing, so the edit button puts the user straight
            // into the name input.
            NameInput.GetComponent<InputField>().Select();
            NameInput.GetComponent<InputField>().ActivateInputField();
        }
    }
}
