/*
 * Base for slider selection dialogs. InitSlideBar sets the slider range from a table of entries
 * keyed by int id, each holding values under byte codes, and preselects one entry. PartyManager
 * must be set before InitSlideBar runs, because the preselection reads the player's global amount.
 * OnSlidePlayChange is virtual so derived dialogs can react to slider moves, and OnButtonClose
 * destroys the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using ClientServerCommuns.Enums;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    public class SliderDialogueBehavior : MonoBehaviour
    {
        public UnityEngine.UI.Slider Slider;
        public IPartyManager PartyManager;
        private Boolean _enabled;
        public UnityEngine.Transform SliderHandle;
        public UnityEngine.Transform ImageArrow;

        public virtual void OnSlidePlayChange()
        {
            UpdateArrow();
        }

        private void UpdateArrow()
        {
        }

        public void OnButtonClose()
        {
            Destroy(gameObject);
        }

        internal bool InitSlideBar([NotNull] Dictionary<int, Dictionary<byte, object>> liste, BindElementCode keyToSearch, float partOfAmountToRisque, long keyMaxAmount)
        {
            if (liste == null) throw new ArgumentNullException("liste");
            // The minimum comes from every key, while the maximum below comes only from affordable
            // entries.
            Slider.minValue = liste.Min(el=>el.Key);
            // Values are unboxed as long, so a stored value of any other boxed type throws
            // InvalidCastException.
            var filteredList = liste.Where(el => (long) el.Value[(byte) keyToSearch] <= keyMaxAmount).ToList();
            if (!filteredList.Any())
            {
                // Tells the caller nothing is affordable; the caller then destroys the dialog.
                return false;
            }
            Slider.maxValue = filteredList.Max(el => el.Key);
            double searchMinBind = PartyManager.PokerPlayer.PlayerProperties.GlobalAmount * partOfAmountToRisque;
            // Picks the smallest value strictly above the target from the full list: with values
            // 10, 50 and 100 and a target of 25, it picks 50.
            var value = liste.Where(el => (long)el.Value[(byte)keyToSearch] > searchMinBind).OrderBy(el => (long)el.Value[(byte)keyToSearch]).FirstOrDefault();
            // A default pair, with key 0 and a null value, means nothing exceeded the target. The
            // entry with the largest value is then used, so values 10 and 20 against a target of
            // 25 give 20.
            if (value.Equals(default(KeyValuePair<int, Dictionary<byte, object>>)))
            {
                value = liste.OrderByDescending(el => (long)el.Value[(byte)keyToSearch]).FirstOrDefault();
            }
            Slider.value = value.Key;
            return true;
        }
    }
}
