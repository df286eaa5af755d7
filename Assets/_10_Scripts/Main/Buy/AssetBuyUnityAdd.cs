/*
 * Rewarded-ad variant of the buy asset. A click remembers the pack and shows the Unity Ads
 * "rewardedVideo" placement when it is ready. The result callback grants the pack through
 * PokerStore only when the video finished, and tags the purchase with the ad source.
 */
using System.Collections.Generic;
using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Serializable;
using UnityEngine;
using AdvertisementResult = UnityEngine.Advertisements.ShowResult;
using ClientServerCommuns.Enums;

namespace Assets._10_Scripts.Main.Buy
{
    public class AssetBuyUnityAdd : AssetBuyBehaviour
    {
        #region Private Fields

        /// <summary>
        /// Set on every click and read later by the ad callback, so a finished video grants the
        /// most recently clicked pack.
        /// </summary>
        private PokerVirtualCurrencyPack _virtualCurrencyPack;
        public void OnVideoWatch(UnityEngine.Advertisements.ShowResult showResult)
        {
            // Skipped or failed videos grant nothing.
            if (showResult == UnityEngine.Advertisements.ShowResult.Finished)
            {
                PokerStore.Instance.OnSpecialPurchase(_virtualCurrencyPack, new Dictionary<string, string> { { "Pub", "UnityAds" } });
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnButtonBuyClick(PokerVirtualCurrencyPack virtualCurrencyPack)
        {
            _virtualCurrencyPack = virtualCurrencyPack;

            // If the placement is not ready, nothing is shown and the click has no further effect.
            if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
            {
                var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = OnVideoWatch };
                UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
            }
        }
    }

    #endregion
}
