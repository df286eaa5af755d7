/*
 * Turns server-supplied currency and pack lists into the Soomla store catalog, and keeps the
 * store's chip balance equal to the player's global amount. The instance Init stores the lists and
 * version, then the static Init initializes SoomlaStore once with the singleton and resyncs chips.
 * Packs flagged PurchaseWithMarket become real-money currency packs. The others become single-use
 * goods paid with another virtual item, and they alone fill the single category. Market and
 * special purchases both report to the server through OpBuy and then destroy the buy dialogue.
 */
using System.Collections.Generic;
using System.Linq;
using ClientServerCommuns.Serializable;
using Soomla.Store;
using UnityEngine;

namespace Assets._10_Scripts.Buisness {
    public class PokerStore : IStoreAssets {
        static PokerStore _instance;

        /// <summary>
        /// The handler is attached here, so it is subscribed once, when the singleton is first
        /// created.
        /// </summary>
        private PokerStore() {
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
        }

        public static PokerStore Instance {
            // Creates the singleton on first access and returns the same instance afterwards.
            get { return (_instance) ?? (_instance = new PokerStore()); }
        }

        public List<PokerVirtualCurrencyPack> LstVirtualCurrencyPack { get; set; }
        public List<Currency> LstCurrency { get; set; }

        public int StoreVersion { get; set; }

        public static bool Initialized = false;

        /// <summary>
        /// Only the first call initializes the store, but every call resyncs the chip balance.
        /// </summary>
        public static void Init() {
            if (!Initialized) {
                Initialized = true;
                SoomlaStore.Initialize(Instance);
            }
            SynchWithGlobalAmount();
        }

        /// <summary>
        /// Does nothing before initialization. The difference is truncated to int.
        /// </summary>
        public static void SynchWithGlobalAmount() {
            if (Initialized) {
                var starStore = StoreInventory.GetItemBalance(Scripts.Enums.CurrencyConst.Chip);
                // Example: a global amount of 500 and a store balance of 350 give 150 chips. A
                // store balance of 600 gives -100, so 100 are taken. Equal values take 0.
                int diff = (int)(ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.GlobalAmount - starStore);
                if (diff > 0)
                    StoreInventory.GiveItem(Scripts.Enums.CurrencyConst.Chip, diff);
                else
                    StoreInventory.TakeItem(Scripts.Enums.CurrencyConst.Chip, -diff);
            }
        }

        public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload,
            Dictionary<string, string> extra) {
            // Sends the bought item id and the extra purchase data to the server.
            ApplicationManager.Instance.GlobalPartyManager.Client.OpBuy(pvi.ItemId, extra);
            GameObject.Destroy(Instance.DialogueBuy);
        }

        public int GetVersion() {
            return StoreVersion;
        }

        public VirtualCurrency[] GetCurrencies() {
            // Requires LstCurrency to be set first; currencies come out in list order.
            var lstCurrency = new VirtualCurrency[LstCurrency.Count];
            var i = 0;
            foreach (Currency currency in LstCurrency) {
                lstCurrency[i++] = new VirtualCurrency(currency.Name, currency.Description, currency.CurrencyItemId);
            }
            return lstCurrency;
        }

        public VirtualGood[] GetGoods() {
            // The array is sized with the same filter the loop uses, so each slot is filled.
            var lstGoods = new VirtualGood[LstVirtualCurrencyPack.Count(pack => !pack.PurchaseWithMarket)];
            var i = 0;
            foreach (PokerVirtualCurrencyPack pack in LstVirtualCurrencyPack.Where(pack => !pack.PurchaseWithMarket)) {
                lstGoods[i] = new SingleUseVG(
                    pack.Name, pack.Description, pack.ItemId,
                    new PurchaseWithVirtualItem(pack.TargetItemId, pack.Amount)
                    );
                i++;
            }
            return lstGoods;
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            // Each market pack is bought with real money, one unit of its ProductId per purchase.
            var lstCurrencyPack = new VirtualCurrencyPack[LstVirtualCurrencyPack.Count(pack => pack.PurchaseWithMarket)];
            var i = 0;
            foreach (PokerVirtualCurrencyPack pack in LstVirtualCurrencyPack.Where(pack => pack.PurchaseWithMarket)) {
                lstCurrencyPack[i] = new VirtualCurrencyPack(
                    pack.Name, pack.Description, pack.ItemId,
                    pack.CurrencyAmount, pack.CurrencyItemId,
                    new PurchaseWithMarket(pack.ProductId, 1)
                    );
                i++;
            }
            return lstCurrencyPack;
        }

        public VirtualCategory[] GetCategories() {
            // Only non-market packs are listed in the category.
            return new[] {
                new VirtualCategory("General", LstVirtualCurrencyPack.Where(pack => !pack.PurchaseWithMarket).Select(pack => pack.ItemId).ToList()),
            };
        }

        /// <summary>
        /// The lists must be in place before Init runs, since the store is initialized with this
        /// instance as its asset source.
        /// </summary>
        public void Init(List<Currency> currencies, List<PokerVirtualCurrencyPack> virtualCurrencyPacks, int storeVersion) {
            LstCurrency = currencies;
            LstVirtualCurrencyPack = virtualCurrencyPacks;
            StoreVersion = storeVersion;
            Init();
        }

        public GameObject DialogueBuy { get; set; }

        public void OnSpecialPurchase(ClientServerCommuns.Serializable.PokerVirtualCurrencyPack virtualCurrencyPack, Dictionary<string, string> extra) {
            // If no local pack matches the ItemId, nothing is credited, reported or closed.
            var o =
                Instance.LstVirtualCurrencyPack.FirstOrDefault(pack => pack.ItemId == virtualCurrencyPack.ItemId);
            if (o != null) {
                // Chips are credited locally from the local pack's amount before the server is
                // told.
                int amount = o.CurrencyAmount;
                StoreInventory.GiveItem(Scripts.Enums.CurrencyConst.Chip, amount);
                ApplicationManager.Instance.GlobalPartyManager.Client.OpBuy(virtualCurrencyPack.ItemId, extra);
                GameObject.Destroy(Instance.DialogueBuy);
            }
        }
    }
}
