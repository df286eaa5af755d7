/*
 * Serializable store pack: display text, item and currency ids, price, amount, and flags for
 * market purchase, best offer and ads.
 */
using System;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class PokerVirtualCurrencyPack
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ItemId { get; set; }
        public int CurrencyAmount { get; set; }
        public string CurrencyItemId { get; set; }
        public string ProductId { get; set; }
        public float Price { get; set; }
        public string TargetItemId { get; set; }
        public int Amount { get; set; }
        public bool PurchaseWithMarket { get; set; }
        public bool BestOffert { get; set; }
        public bool IsAd { get; set; }
        public string FacebookProductUrl { get; set; }
    }
}
