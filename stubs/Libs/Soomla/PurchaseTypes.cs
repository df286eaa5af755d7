// Replacement for the Soomla store (an asset-store billing library): how an item is paid for.
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid through the platform's market (billing service: a stand-in, see SoomlaStore).</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }

    /// <summary>Paid with an amount of another item (a virtual currency), taken from its balance.</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        public string TargetItemId { get; private set; }
        public int Amount { get; private set; }
    }
}
