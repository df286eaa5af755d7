/*
 * Main-menu handlers that open the stake, tournament and private-party dialogs, or start a
 * standard or tournament game directly through the party manager. Each dialog is stretched over
 * this object's RectTransform and receives the same PartyManager, which must be assigned before
 * any handler runs. The stake and tournament dialogs survive only if their slider can be built
 * from the player's global amount. Otherwise they are destroyed and a localized
 * insufficient-amount error box is shown. The privateParty flag of the two Show methods is passed
 * straight to the dialog.
 */
using System;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using UnityEngine;

namespace Assets._10_Scripts.Main
{
    public class MainUIActionBehaviour : MonoBehaviour
    {
        public UnityEngine.GameObject PrivatePartyDialoguePrefab;
        public UnityEngine.GameObject BindsDialoguePrefab;
        public UnityEngine.GameObject CaveDialoguePrefab;
        /// <summary>
        /// Injected from outside through PartyManager. Handlers read the player's global amount
        /// from it and pass it on to every dialog they create.
        /// </summary>
        private IPartyManager _partyManager;

        public IPartyManager PartyManager
        {
            get { return _partyManager; }
            set { _partyManager = value; }
        }

        public void OnButtonShowBindDialogueClick()
        {
            ShowBindDialogue(false);
        }

        /// <summary>
        /// The stake dialog may risk a fifth of the global amount; the slider lists only stakes
        /// whose LowBind is at most that fifth.
        /// </summary>
        public void ShowBindDialogue(Boolean privateParty)
        {
            var dialogue = UnityEngine.Object.Instantiate(BindsDialoguePrefab);
            dialogue.GetComponent<RectTransform>()
                .SetParentFullSizeStrech(GetComponent<RectTransform>());
            dialogue.GetComponent<DialogueBindsBehavior>().PartyManager = _partyManager;
            dialogue.GetComponent<DialogueBindsBehavior>().PrivateParty = privateParty;
            // GlobalAmount is a long, so the fifth uses integer division: 10,004 gives a LowBind
            // limit of 2,000. The preselection target is 10,004 × 0.0025 ≈ 25, so the slider
            // starts on the cheapest stake whose LowBind is above 25.
            if (
                !dialogue.GetComponent<DialogueBindsBehavior>()
                    .InitSlideBar(ListBinds.Instance.ListeBind,
                        BindElementCode.LowBind, 0.0025f, PartyManager.PokerPlayer.PlayerProperties.GlobalAmount/5))
            {
                Destroy(dialogue);
                MessageBox.Show(I2.Loc.ScriptLocalization.Get(I2TranslationConst.InsuffisanteAmount), I2.Loc.ScriptLocalization.Get(I2TranslationConst.Error), null, MessageBoxButtons.OK);
            }
        }

        public void OnButtonPlayEnterClick()
        {
            PartyManager.Play(false, true, GameType.Standard, 0, 0,null);
        }
        public void OnButtonShowTournamenentDialogueClick()
        {
            ShowTournamenentDialogue(false);
        }

        /// <summary>
        /// Same flow as the stake dialog, but the Cave is compared with the whole global amount and
        /// the preselection target is a quarter of it.
        /// </summary>
        public void ShowTournamenentDialogue(Boolean privateParty)
        {
            var dialogue = UnityEngine.Object.Instantiate(CaveDialoguePrefab);
            dialogue.GetComponent<RectTransform>()
                .SetParentFullSizeStrech(GetComponent<RectTransform>());
            dialogue.GetComponent<DialogueCaveBehavior>().PartyManager = _partyManager;
            dialogue.GetComponent<DialogueCaveBehavior>().PrivateParty = privateParty;
            // With a GlobalAmount of 8,000, any Cave up to 8,000 is allowed, and the slider starts
            // on the cheapest Cave above 2,000 (8,000 × 0.25).
            if (!dialogue.GetComponent<DialogueCaveBehavior>()
                    .InitSlideBar(ListBinds.Instance.ListeCave,
                        BindElementCode.Cave, 0.25f, PartyManager.PokerPlayer.PlayerProperties.GlobalAmount))
            {
                Destroy(dialogue);
                MessageBox.Show(I2.Loc.ScriptLocalization.Get(I2TranslationConst.InsuffisanteAmount), I2.Loc.ScriptLocalization.Get(I2TranslationConst.Error), null, MessageBoxButtons.OK);
            }
        }

        public void OnButtonShowPrivateClick()
        {
            // Marks the shared game properties as private before the private-party dialog opens.
            PartyManager.GameProperty.Private = true;
            var dialogue = UnityEngine.Object.Instantiate(PrivatePartyDialoguePrefab);
            dialogue.GetComponent<RectTransform>()
                .SetParentFullSizeStrech(GetComponent<RectTransform>());
            dialogue.GetComponent<DialoguePrivateBehavior>().MainUIActionBehaviour = GetComponent<MainUIActionBehaviour>();
            dialogue.GetComponent<DialoguePrivateBehavior>().PartyManager = PartyManager;
        }

        public void OnButtonTournamenentEnterClick()
        {
            PartyManager.Play(false, true, GameType.Tounament, 0, 0,null);
        }
    }
}
