// Stand-in for Unibill (Outlaw Games) in-app purchases: answers unpaid, there is no store.
using System;

namespace Unibill
{
    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }
    }
}

public class PurchasableItem
{
    public PurchasableItem(string id)
    {
        this.Id = id;
    }

    public string Id { get; private set; }

    public string receipt { get; internal set; }
}

public enum UnibillState
{
    SUCCESS,
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;

    public static event Action<PurchasableItem> onPurchaseComplete;

    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;

    public static PurchasableItem[] AllPurchasableItems = new PurchasableItem[]
    {
        new PurchasableItem("gem_pack_1"),
        new PurchasableItem("gem_pack_2"),
        new PurchasableItem("gem_pack_3"),
        new PurchasableItem("gem_pack_4"),
        new PurchasableItem("gem_pack_5"),
        new PurchasableItem("gem_pack_6")
    };

    /// <summary>
    /// Ready at once; only purchases need a store.
    /// </summary>
    public static void Initialise()
    {
        if (onBillerReady != null)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
    }

    /// <summary>
    /// There is no store here: the purchase fails.
    /// </summary>
    public static void initiatePurchase(PurchasableItem item, string developerPayload)
    {
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(new Unibill.PurchaseFailedEvent("No store on this machine"));
        }
    }
}
