/*
 * Fills one shop entry from a virtual currency pack and binds its buy button to that pack.
 */
using ClientServerCommuns.Serializable;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main.Buy
{
    public class AssetBuyBehaviour: MonoBehaviour
    {
        public GameObject DialogueBuy;
        public GameObject ButtonBuy;
        public GameObject TextName;
        public GameObject TextPrice;
        public GameObject TextDescription;
        public GameObject ImageGold;
        public GameObject ImageBestOffert;
        public GameObject ImageFond;



        public void Init(PokerVirtualCurrencyPack virtualCurrencyPack, int position)
        {
            // Each Init call adds one more listener, so calling it twice on an instance fires the
            // purchase twice.
            ButtonBuy.GetComponent<Button>().onClick.AddListener(() => OnButtonBuyClick(virtualCurrencyPack));
            TextName.GetComponent<Text>().text = virtualCurrencyPack.Name;
            TextPrice.GetComponent<Text>().text = virtualCurrencyPack.Price + "€";
            TextDescription.GetComponent<Text>().text = virtualCurrencyPack.Description;
            ImageBestOffert.GetComponent<CanvasGroup>().Visible(virtualCurrencyPack.BestOffert);
            // The position is zero-based while the resource suffix starts at 1, so position 0
            // loads "icone-tresor1".
            ImageGold.GetComponent<RawImage>().texture = Resources.Load<Texture>("icone-tresor" + (position+1));
            // Only even positions show the background image, which makes the entries alternate.
            ImageFond.GetComponent<RawImage>().enabled = position % 2 == 0;

        }

        /// <summary>
        /// Does nothing by default; a subclass must override it to perform the purchase.
        /// </summary>
        protected virtual void OnButtonBuyClick(PokerVirtualCurrencyPack virtualCurrencyPack)
        {
        }
    }
}
