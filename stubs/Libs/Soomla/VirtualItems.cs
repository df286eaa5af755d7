// Replacement for the Soomla store (an asset-store billing library): the store's items.
using System.Collections.Generic;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        /// <summary>
        /// The name and description are dropped in this stub, while Soomla's VirtualItem keeps them
        /// as Name and Description.
        /// </summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }

        public string ItemId { get; private set; }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; private set; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>Buying it gives CurrencyAmount of the currency CurrencyItemId.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public int CurrencyAmount { get; private set; }
        public string CurrencyItemId { get; private set; }
    }

    public class VirtualCategory
    {
        /// <summary>
        /// Both arguments are dropped in this stub, while Soomla's VirtualCategory keeps them as
        /// Name and GoodItemIds.
        /// </summary>
        public VirtualCategory(string name, List<string> goodItemIds)
        {
        }
    }
}
