/*
 * Private-game menu. Its buttons open the blinds or tournament dialogues through
 * MainUIActionBehaviour, open the short-link input dialogue as a child, or pick a cash table or
 * tournament automatically from the player's global amount. The creator must set PartyManager and
 * MainUIActionBehaviour before any click reaches these handlers.
 */
using System;
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using ClientServerCommuns.Enums;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets._10_Scripts.Main
{
    class DialoguePrivateBehavior : MonoBehaviour
    {
        #region Public Properties

        public IPartyManager PartyManager { get; set; }

        public MainUIActionBehaviour MainUIActionBehaviour { get; set; }

        public GameObject DialogueInputPrivatePrefab;
        #endregion

        #region Public Methods

        public void OnButtonShowBindDialogueClick()
        {
            // Passes true, which the blinds dialogue's PrivateParty flag matches for private
            // games.
            MainUIActionBehaviour.ShowBindDialogue(true);
        }

        public void OnDialogueInputPrivateClick()
        {
            var newObj = Instantiate(DialogueInputPrivatePrefab);
            newObj.GetComponent<RectTransform>().SetParentFullSizeStrech(GetComponent<RectTransform>());
            // The input dialogue gets this dialogue as DialoguePrivate so that a successful join
            // destroys both.
            newObj.GetComponent<DialogueInputPrivateBehavior>().PartyManager = PartyManager;
            newObj.GetComponent<DialogueInputPrivateBehavior>().DialoguePrivate = gameObject;
        }

        public void OnButtonPlayEnterClick()
        {
            var liste = ListBinds.Instance.ListeBind;
            if (liste == null)
            {
                // A null list is raised as an exception here rather than being reported to the
                // player.
                throw new ArgumentNullException("Liste");
            }
            // Automatic pick: the cheapest table whose low blind exceeds 0.25% of the player's
            // total. For 100000 the threshold is 250, so a 500 low blind wins over 1000 and a 200
            // low blind is skipped.
            double searchMinBind = PartyManager.PokerPlayer.PlayerProperties.GlobalAmount * 0.0025f;
            var first = liste
                .Where((el) => (long)el.Value[(byte)BindElementCode.LowBind] > searchMinBind)
                .OrderBy((el) => (long)el.Value[(byte)BindElementCode.LowBind])
                .FirstOrDefault();
            // If no low blind is above the threshold, the table with the highest low blind is used
            // instead.
            if (first.Equals(default(System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.Dictionary<byte, object>>)))
            {
                first = liste.OrderByDescending((el) => (long)el.Value[(byte)BindElementCode.LowBind]).FirstOrDefault();
            }
            // Plays as a private game with the chosen BindId and no cave id or game id.
            PartyManager.Play(true, true, GameType.Standard,
                (int)first.Value[(byte)BindElementCode.BindId], 0, null);
        }

        #region AdditionalSettings Properties

        public void OnButtonCloseClick()
        {
            Destroy(gameObject);
        }

        #endregion

        #region CaveDialogue Properties

        public void OnButtonShowTournamenentDialogueClick()
        {
            // Opens the tournament dialogue with true, matching the private flag used for the
            // blinds dialogue.
            MainUIActionBehaviour.ShowTournamenentDialogue(true);
        }

        public void OnButtonTournamenentEnterClick()
        {
            var liste = ListBinds.Instance.ListeCave;
            if (liste == null)
            {
                throw new ArgumentNullException("Liste");
            }
            // Same search for tournaments: the cheapest cave above 25% of the player's total, so
            // 100000 gives 25000.
            double searchMinBind = PartyManager.PokerPlayer.PlayerProperties.GlobalAmount * 0.25;
            var first = liste
                .Where((el) => (long)el.Value[(byte)BindElementCode.Cave] > searchMinBind)
                .OrderBy((el) => (long)el.Value[(byte)BindElementCode.Cave])
                .FirstOrDefault();
            // If no cave is above the threshold, the largest cave is used instead.
            if (first.Equals(default(System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.Dictionary<byte, object>>)))
            {
                first = liste.OrderByDescending((el) => (long)el.Value[(byte)BindElementCode.Cave]).FirstOrDefault();
            }
            // Tournament play passes 0 as the blind id and the chosen CaveId.
            PartyManager.Play(true, true, GameType.Tounament, 0,
                                     (int)first.Value[(byte)BindElementCode.CaveId], null);
        }
        #endregion
        #endregion
    }
}
