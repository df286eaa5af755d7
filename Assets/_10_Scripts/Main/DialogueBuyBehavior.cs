/*
 * Currency shop dialogue. On Start it fills ImagePopUp with up to six non-ad packs from
 * PokerStore. It reuses the AssetBuy template for the first pack and clones it for the rest,
 * moving each clone down one template height in anchor space. The first ad pack goes to the
 * separate AssetAds slot with index 0, and each shop row gets its pack and a 1-based index.
 */
using System.Collections.Generic;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets._10_Scripts.Main.Buy;
using ClientServerCommuns.Serializable;
using UnityEngine;
using System.Linq;

namespace Assets._10_Scripts.Main
{
    internal class DialogueBuyBehavior : MonoBehaviour
    {
        #region Public Fields

        public GameObject AssetBuy;
        public GameObject AssetAds;

        public Transform ImagePopUp;

        #endregion

        #region Private Fields

        /// <summary>
        /// Rows keyed by 0-based position; key 0 is the AssetBuy template itself.
        /// </summary>
        private readonly Dictionary<int, GameObject> _lstBuy = new Dictionary<int, GameObject>();

        #endregion

        #region Public Properties

        public IPartyManager PartyManager
        {
            get { return ApplicationManager.Instance.GlobalPartyManager; }
        }

        #endregion

        #region Public Methods

        public void OnButtonCloseClick()
        {
            Destroy(gameObject);
        }

        public void Start()
        {

            var offsetY = AssetBuy.GetComponent<RectTransform>().anchoredPosition.y;
            // Template height as a fraction of its parent's height, which is one row step in
            // anchor units; a 100-unit row in a 600-unit parent gives 1/6.
            var missing = AssetBuy.GetComponent<RectTransform>().rect.height/ AssetBuy.transform.parent.GetComponent<RectTransform>().rect.height;
            int i = 0;
            foreach (var pack in PokerStore.Instance.LstVirtualCurrencyPack.Where((pack) => !pack.IsAd))
            {
                // Row 0 reuses the template in place, so its own anchors are left untouched.
                var clone = i == 0 ? AssetBuy : Instantiate(AssetBuy);
                _lstBuy.Add(i, clone);
                clone.transform.SetParent(ImagePopUp);
                var assetBuyBehaviour = clone.GetComponent<AssetBuyBehaviour>();
                assetBuyBehaviour.Init(pack, i + 1);
                if (i > 0)
                {
                    offsetY -= missing;
                    var rectTransform = AssetBuy.GetComponent<RectTransform>();
                    // Row i takes the template's anchors moved down by i row heights; zero offsets
                    // and unit scale after reparenting make it fill exactly those anchors.
                    clone.GetComponent<RectTransform>().anchorMax = rectTransform.anchorMax - new Vector2(0, missing * i);
                    clone.GetComponent<RectTransform>().anchorMin = rectTransform.anchorMin - new Vector2(0, missing * i);
                    clone.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    clone.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    clone.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                }
                i++;
                // At most six non-ad packs are shown.
                if (i == 6) break;
            }
            // Takes the first pack flagged IsAd, or the default value when there is none.
            var adPack = PokerStore.Instance.LstVirtualCurrencyPack.FirstOrDefault((pack) => pack.IsAd);
            AssetAds.GetComponent<AssetBuyBehaviour>().Init(adPack, 0);
        }

        #endregion
    }
}
