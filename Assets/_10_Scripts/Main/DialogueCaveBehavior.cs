using System;
using System.Linq;
using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Enums;
using Assets.Scripts.Utils;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    /// <summary>
    /// Slider dialogue for choosing a sit-and-go buy-in from ListeCave.
    /// </summary>
    public class DialogueCaveBehavior : SliderDialogueBehavior
    {
        #region Public Fields

        public Text TextCave;
        public Text TextFrais;
        public Text TextGagnant1;
        public Text TextGagnant2;
        public Text TextGagnant3;

        #endregion

        #region Private Methods

        public bool PrivateParty { get; set; }

        #endregion

        #region Public Methods

        public override void OnSlidePlayChange()
        {
            base.OnSlidePlayChange();
            UpdateText();
        }

        #endregion

        /// <summary>
        /// The slider value is used as the key into ListeCave. A missing key or a missing
        /// CaveId value throws, is caught and reported as a connect error, and the dialogue
        /// stays open.
        /// </summary>
        public void OnButtonPlayClick()
        {
            var liste = ListBinds.Instance.ListeCave;
            try
            {
                // Recuperer la valeur de comboBox a partir de slider
                var currentListeBind = liste[(int)Slider.value];

                // Find cat item
                var currentCat = currentListeBind.FirstOrDefault((el) => el.Key == (byte)BindElementCode.CaveId);
                var currentValue = currentCat.Value;

                // connection à la table en considerant la parametere placé dans la cat
                PartyManager.Play(PrivateParty, false, GameType.Tounament, 0, (int)currentValue, null);

                Destroy(gameObject);
            }
            catch (Exception)
            {
                PartyManager.OnConnectError(false);
            }
        }

        #region Private Methods

        /// <summary>
        /// The prizes assume 9 buy-ins in the pot. For example, with a buy-in of 1000 and a first
        /// share of 0.5, the first prize is 4500.
        /// </summary>
        private void UpdateText()
        {
            var liste = ListBinds.Instance.ListeCave;
            if (liste != null)
            {
                var cave = (long)liste[(int)Slider.value][(byte)BindElementCode.Cave];
                TextCave.text = Util.ConvertMoneyToString(cave);
                TextFrais.text = Util.ConvertMoneyToString((long)liste[(int)Slider.value][(byte)BindElementCode.Frais]);
                TextGagnant1.text = Util.ConvertMoneyToString((long)(cave * 9 * ListBinds.Instance.GainPerCent[0]));
                TextGagnant2.text = Util.ConvertMoneyToString((long)(cave * 9 * ListBinds.Instance.GainPerCent[1]));
                TextGagnant3.text = Util.ConvertMoneyToString((long)(cave * 9 * ListBinds.Instance.GainPerCent[2]));
            }
        }

        #endregion
    }
}
