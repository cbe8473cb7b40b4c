/*
 * Stand-in for the store plug-in's manager: the three purchase events the game listens to. There
 * is no store here; the stand-in answers every purchase as unpaid, so none of these events is
 * ever raised.
 */
using System;

public static class MoVendAndroidManager
{
#pragma warning disable 67 // never raised: the stand-in's store sells nothing
    // productId, purchaseType, transactionId
    public static event Action<string, string, string> productPurchasedEvent;
    // productId, purchaseType
    public static event Action<string, string> productPurchaseFailedEvent;
    // productId, purchaseType
    public static event Action<string, string> productPurchaseCancelledEvent;
#pragma warning restore 67
}
