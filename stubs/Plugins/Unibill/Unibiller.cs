// Stand-in for Unibill (Outlaw Games) in-app purchases: answers unpaid; only a test's own call makes it answer paid.
using System;

namespace Unibill
{
    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(PurchasableItem purchasedItem, string message)
        {
            this.PurchasedItem = purchasedItem;
            this.Message = message;
        }

        public PurchasableItem PurchasedItem { get; private set; }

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

public static class Unibiller
{
    /// <summary>
    /// TEST ONLY: when a test sets this, initiatePurchase answers paid. Nothing outside tests sets it.
    /// </summary>
    public static bool AnswerPaidForTest;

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
    /// There is no store here: the purchase fails unless a test asked for a paid answer.
    /// </summary>
    public static void initiatePurchase(PurchasableItem item, string developerPayload)
    {
        if (AnswerPaidForTest)
        {
            item.receipt = "test-receipt-" + Guid.NewGuid().ToString("N");
            if (onPurchaseComplete != null)
            {
                onPurchaseComplete(item);
            }
            return;
        }
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(new Unibill.PurchaseFailedEvent(item, "No store on this machine"));
        }
    }
}
