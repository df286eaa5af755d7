/*
 * Slider dialogue for choosing cash-game blinds. The slider value is the key into
 * ListBinds.Instance.ListeBind, whose entries map BindElementCode bytes to values. Moving the
 * slider refreshes the blind and buy-in texts. Play sends the selected entry's BindId to the party
 * manager for a standard game and then closes the dialogue, with PrivateParty passed through to
 * Play.
 */
using System;
using System.Linq;
using System.Text;
using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Enums;
using Assets.Scripts.Enums;
using Assets.Scripts.Utils;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    public class DialogueBindsBehavior : SliderDialogueBehavior
    {
        #region Public Fields

        public Text TextBinds;
        public Text TextBuyIn;

        #endregion

        #region Public Methods

        public override void OnSlidePlayChange()
        {
            // Base handling runs first, then the texts are rebuilt for the new slider position.
            base.OnSlidePlayChange();
            UpdateText();
        }

        #endregion

        public void OnButtonPlayClick()
        {
            var liste = ListBinds.Instance.ListeBind;
            try
            {
                // Recuperer la valeur de comboBox a partir de slider
                var currentListeBind = liste[(int)Slider.value];

                // Find cat item
                var currentCat = currentListeBind.FirstOrDefault((el) => el.Key == (byte)BindElementCode.BindId);
                // If no BindId entry exists, FirstOrDefault returns a default pair, and its null
                // Value makes the int cast throw into the catch.
                var currentValue = currentCat.Value;

                // connection à la table en considerant la parametere placé dans la cat
                PartyManager.Play(PrivateParty, false, GameType.Standard, (int)currentValue, 0, null);

                // Reached only when Play returns without throwing, so on failure the dialogue
                // stays open.
                Destroy(gameObject);
            }
            catch (Exception ex)
            {
                // A missing slider key, a missing BindId or a failure inside Play is logged and
                // reported as a connect error.
                KGFDebug.LogError(ex.Message, KGFCategories.PartyLogique);
                PartyManager.OnConnectError(false);
            }
        }

        #region Private Methods

        public bool PrivateParty { get; set; }

        private void UpdateText()
        {
            var liste = ListBinds.Instance.ListeBind;
            // A null list leaves the texts unchanged; each value is unboxed as long, so entries
            // must hold boxed longs for these four keys.
            if (liste != null)
            {
                var textValue = new StringBuilder();
                // Shown as "low/high", each side formatted by Util.ConvertMoneyToString.
                textValue.Append(Util.ConvertMoneyToString((long)liste[(int)Slider.value][(byte)BindElementCode.LowBind]));
                textValue.Append("/");
                textValue.Append(Util.ConvertMoneyToString((long)liste[(int)Slider.value][(byte)BindElementCode.HightBind]));
                TextBinds.text = textValue.ToString();

                textValue = new StringBuilder();
                // The buy-in text uses the same "min/max" layout.
                textValue.Append(Util.ConvertMoneyToString((long)liste[(int)Slider.value][(byte)BindElementCode.MinBuyIn]));
                textValue.Append("/");
                textValue.Append(Util.ConvertMoneyToString((long)liste[(int)Slider.value][(byte)BindElementCode.MaxBuyIn]));
                TextBuyIn.text = textValue.ToString();
            }
        }

        #endregion
    }
}
