/*
 * Buy-in dialog. Init reads the current bind's minimum and maximum buy-in from ListBinds, sets a
 * slider counted in steps of Pas, and picks a default step capped by the player's GlobalAmount.
 * Slider changes refresh the amount label. OnBuyInClick sends Pas times the step through
 * OpSetPosition for RoomManager.PositionToSit and closes the dialog. PartyManager and RoomManager
 * must be set before Init and the click.
 */
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using ClientServerCommuns.Enums;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets._10_Scripts.Room
{
    public class DialogueBuyInBehavior : MonoBehaviour
    {
        public Text TextMinBuyIn;
        public Text TextMaxBuyIn;
        public Text TextBuyIn;
        public Transform SliderHandle;
        public Slider Slider;

        public long Pas;

        public RoomManager RoomManager { get; set; }

        public void OnButtonCloseClick()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The slider counts steps of Pas. Step n means a buy-in of n*Pas, and the range runs from
        /// 1 to (MaxBuyIn−Pas)/Pas+1. For example, with Pas 10 and MaxBuyIn 100, max is 10 and the
        /// default step is 5.
        /// </summary>
        public void Init()
        {
            var bindId = PartyManager.GameProperty.BindID;
            var listebind = ListBinds.Instance.ListeBind;
            try
            {
                // Pas is the minimum buy-in, so step 1 always means the minimum.
                Pas = (long) listebind[bindId].FirstOrDefault(el => el.Key == (byte) BindElementCode.MinBuyIn).Value;

                Slider.minValue = 1;

                var maxBuyIn = (long) listebind[bindId].FirstOrDefault(el => el.Key == (byte) BindElementCode.MaxBuyIn).Value;
                var min = (long) listebind[bindId].FirstOrDefault(el => el.Key == (byte) BindElementCode.MinBuyIn).Value;
                var delta = maxBuyIn - min;
                Slider.maxValue = delta/Pas + 1;


                long value = (((int) Slider.maxValue - 1)/2) + 1;

                var globalAmount = PartyManager.PokerPlayer.PlayerProperties.GlobalAmount;

                // Caps the default to what the player can afford. Example: with Pas 10 and
                // GlobalAmount 35, the step becomes 35/10−1 = 2, a buy-in of 20. A result below 1
                // is raised to 1 next.
                if (value*Pas > globalAmount)
                {
                    value = (((int) globalAmount)/Pas) - 1;
                }

                if (value < 1)
                {
                    value = 1;
                }

                Slider.value = value;

                // A Unity Slider raises its change event only when the value actually changes; at
                // step 1, which equals minValue, the label is filled directly.
                if (value == 1)
                {
                    OnSliderChangeChange();
                }

                TextMinBuyIn.text = Util.ConvertMoneyToString(min);

                TextMaxBuyIn.text = Util.ConvertMoneyToString(maxBuyIn);
            }
            catch (System.Exception ex)
            {
                KGFDebug.LogError(ex.Message, KGFCategories.PartyLogique);
                PartyManager.OnConnectError(false);
            }

        }

        public void OnSliderChangeChange()
        {
            UpdateText();
            UpdateArrow();
        }

        private void UpdateArrow()
        {
        }

        private void UpdateText()
        {
            var listebind = ListBinds.Instance.ListeBind;
            // The label is written only once the bind list exists.
            if (listebind != null)
            {
                TextBuyIn.text = Util.ConvertMoneyToString(this.Pas * (long) Slider.value);
            }
        }

        public void OnBuyInClick()
        {
            // Example: step 5 with Pas 10 sends 50 as the buy-in for the chosen seat.
            long money = (long) (Pas*Slider.value);
            PartyManager.Client.OpSetPosition(RoomManager.PositionToSit, false, money, null);
            Destroy(gameObject);
        }

        public IPartyManager PartyManager { get; set; }
    }
}
