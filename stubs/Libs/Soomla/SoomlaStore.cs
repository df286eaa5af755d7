// Replacement for the Soomla store (an asset-store billing library): local balances and purchases for real, the market (billing service) a stand-in.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();
        internal static bool MarketPays;

        /// <summary>Registers the catalogue's items; a later call replaces them.</summary>
        public static bool Initialize(IStoreAssets storeAssets)
        {
            Items.Clear();
            var items = new List<VirtualItem>();
            items.AddRange(storeAssets.GetCurrencies());
            items.AddRange(storeAssets.GetGoods());
            items.AddRange(storeAssets.GetCurrencyPacks());
            foreach (var item in items)
            {
                Items[item.ItemId] = item;
            }
            return true;
        }

        /// <summary>Test switch: whether a market purchase is paid (default false: it answers unpaid).</summary>
        public static void SetStandInMarketPays(bool pays)
        {
            MarketPays = pays;
        }

        /// <summary>Between tests: clears the balances and the market switch; keeps the items and the event handlers.</summary>
        public static void ResetStandIn()
        {
            StoreInventory.Balances.Clear();
            MarketPays = false;
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
    }

    public static class StoreInventory
    {
        internal static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return Balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount)
        {
            Balances[itemId] = GetItemBalance(itemId) + amount;
        }

        /// <summary>A balance never goes below zero.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            Balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount);
        }

        /// <summary>
        /// With virtual currency: takes the price and gives the item, or does nothing when the balance
        /// is short. With the market: nothing unless the stand-in market pays; then gives the item and
        /// raises OnMarketPurchase. An unknown item does nothing.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            VirtualItem found;
            SoomlaStore.Items.TryGetValue(itemId, out found);
            var item = found as PurchasableVirtualItem;
            if (item == null)
            {
                return;
            }
            var withItem = item.PurchaseType as PurchaseWithVirtualItem;
            if (withItem != null)
            {
                if (GetItemBalance(withItem.TargetItemId) < withItem.Amount)
                {
                    return;
                }
                TakeItem(withItem.TargetItemId, withItem.Amount);
                Give(item);
            }
            else if (item.PurchaseType is PurchaseWithMarket && SoomlaStore.MarketPays)
            {
                Give(item);
                if (StoreEvents.OnMarketPurchase != null)
                {
                    StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
                }
            }
        }

        private static void Give(PurchasableVirtualItem item)
        {
            var pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
            }
            else
            {
                GiveItem(item.ItemId, 1);
            }
        }
    }
}
