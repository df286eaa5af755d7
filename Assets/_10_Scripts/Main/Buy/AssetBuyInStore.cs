/*
 * Store-purchase variant of the buy asset. A click asks Soomla's StoreInventory to buy the clicked
 * pack's item id.
 */
using ClientServerCommuns.Enums;
using ClientServerCommuns.Serializable;
using Soomla.Store;
using UnityEngine;

namespace Assets._10_Scripts.Main.Buy
{
    public class AssetBuyInStore : AssetBuyBehaviour
    {
        #region Protected Methods

        protected override void OnButtonBuyClick(PokerVirtualCurrencyPack virtualCurrencyPack)
        {
            // The pack's ItemId is the only value passed to the store.
            StoreInventory.BuyItem(virtualCurrencyPack.ItemId);
        }

        #endregion
    }
}
