/*
 * Fills a tournament result dialogue. Show writes the localized place text for ranks 1 to 3 and a
 * localized gain label followed by the formatted amount. The close button destroys the whole
 * dialogue object.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class WinTournamentDialogueBehavior : MonoBehaviour
    {
        public GameObject TextPlace;
        public GameObject TextGain;

        public void Show(int rank, long amount)
        {
            Text textResult = this.TextPlace.GetComponent<Text>();
            
            // Any rank other than 1 to 3 leaves TextPlace with the text it already had.
            switch (rank)
            {
                case 1:
                    textResult.text = I2.Loc.ScriptLocalization.Get(I2TranslationConst.Place1);
                    break;
                case 2:
                    textResult.text = I2.Loc.ScriptLocalization.Get(I2TranslationConst.Place2);
                    break;
                case 3:
                    textResult.text = I2.Loc.ScriptLocalization.Get(I2TranslationConst.Place3);
                    break;
            }

            // Gives the label, a space and the amount as formatted by ConvertMoneyToString.
            this.TextGain.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get(I2TranslationConst.Gain) + " " + Util.ConvertMoneyToString(amount);
        }

        public void OnButtonCloseClick()
        {
            Destroy(this.gameObject);
        }
    }
}
