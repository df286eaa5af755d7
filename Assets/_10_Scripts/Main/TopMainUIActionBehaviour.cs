/*
 * Drives the main screen's top bar. While Enabled, every frame it shows the store chip balance
 * once the store is initialized, plus the avatar, level, name and XP bar of the global party
 * manager's player. Buttons open the property dialog for that player or the buy dialog, both
 * stretched over this RectTransform. Login and logout both go to the login screen. Start hides the
 * one/four screen switch when DisplayInfo reports that four parties can't be shown.
 */
using System;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Enums;
using Assets.Scripts.Party;
using Assets.Scripts.Utils;
using I2.Loc;
using JetBrains.Annotations;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    internal class TopMainUIActionBehaviour : MonoBehaviour
    {
        public UnityEngine.UI.Text TextAmount;
        public UnityEngine.UI.Text TextLevel;
        public UnityEngine.UI.Image ProgressBarLevel;
        public UnityEngine.UI.RawImage PlayerImage;
        public UnityEngine.UI.Text PlayerName;
        public UnityEngine.GameObject LoginButton;
        public UnityEngine.GameObject DialoguePropertyPrefab;
        public UnityEngine.GameObject DialogueBuyPrefab;
        public UnityEngine.GameObject SwitchScreen1And4GameObject;

        public void Logout()
        {
            ApplicationManager.Instance.GotoLoginScreen();
        }

        private void Start()
        {
            if (!DisplayInfo.CanShowFourParty())
            {
                SwitchScreen1And4GameObject.GetComponent<CanvasGroup>().Visible(false);
            } 
        }

        [NotNull]
        public IPartyManager PartyManager
        {
            get { return ApplicationManager.Instance.GlobalPartyManager; }
        }


        // Update is called once per frame
        public void Update()
        {
            if (Enabled)
            {
                var pokerPlayer = PartyManager.PokerPlayer;
                if (PokerStore.Initialized)
                {
                   // Updated only after PokerStore reports it is initialized; until then the text
                   // keeps its previous value.
                   TextAmount.text = Util.ConvertMoneyToString(StoreInventory.GetItemBalance(CurrencyConst.Chip));
                }
                var avatar = pokerPlayer.PlayerProperties.AvatarID;

                // AvatarID 0 selects the Facebook picture. Any other id loads the resource named
                // "avatar" plus the id, so id 3 loads "avatar3", and Resources.Load returns null
                // if no such texture exists.
                if (avatar == 0)
                {
                    // The player's AvatarTexture is reassigned every frame.
                    // DialoguePropertyBehavior.ShowImage reads that same field.
                    pokerPlayer.AvatarTexture = pokerPlayer.FacebookTexture;
                }
                else
                {
                    pokerPlayer.AvatarTexture = Resources.Load<Texture>("avatar"+avatar );
                }
                PlayerImage.texture = pokerPlayer.AvatarTexture;
                TextLevel.text = ScriptLocalization.Get(I2TranslationConst.Level) + " " +
                                      pokerPlayer.PlayerProperties.Level;
                PlayerName.text = pokerPlayer.PlayerProperties.FirstName;
                // A zero NextLevelXp leaves the bar as it was; otherwise Xp 50 of 200 fills a
                // quarter.
                if (pokerPlayer.PlayerProperties.NextLevelXp != 0)
                {
                    ProgressBarLevel.fillAmount = pokerPlayer.PlayerProperties.Xp/(float)pokerPlayer.PlayerProperties.NextLevelXp;
                }
            }
        }

        /// <summary>
        /// False by default, so Update changes nothing until other code sets it to true.
        /// </summary>
        public Boolean Enabled { get; set; }

        public void HideLoginButton()
        {
            LoginButton.GetComponent<CanvasGroup>().Visible(false);
        }

        public void OnButtonDialoguePropertyClick()
        {
            // Each click creates a new dialog, and the property holds only the latest instance.
            DialogueProperty = Instantiate(DialoguePropertyPrefab);
            DialogueProperty.GetComponent<RectTransform>()
                    .SetParentFullSizeStrech(GetComponent<RectTransform>());
            DialogueProperty.GetComponent<DialoguePropertyBehavior>().Show(ApplicationManager.Instance.GlobalPartyManager.PokerPlayer);
        }

        [CanBeNull]
        public GameObject DialogueProperty { get; set; }

        public void OnButtonBuyClick()
        {
            DialogueBuy = Instantiate(DialogueBuyPrefab);
            DialogueBuy.GetComponent<RectTransform>()
                    .SetParentFullSizeStrech(GetComponent<RectTransform>());
            // The store singleton receives the open buy dialog instance.
            PokerStore.Instance.DialogueBuy = DialogueBuy;
        }

        [CanBeNull]
        public GameObject DialogueBuy { get; set; }

        public void OnButtonLoginClick()
        {
            ApplicationManager.Instance.GotoLoginScreen();
        }
    }
}
