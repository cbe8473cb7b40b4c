/*
 * Relays results from the store's static purchase events to other components on the same
 * GameObject. OnEnable subscribes and OnDisable unsubscribes, so a disabled or destroyed component
 * does not keep handlers. Each handler logs its arguments and then sends a message: a purchase
 * sends OnProductPurchased with the product id, a failure sends ShowError with a fixed text, and a
 * cancel sends HideUnlockWorld.
 */
using UnityEngine;

public class IAPListener : MonoBehaviour
{
    void OnEnable()
    {
        // Listen to all purchase-related events
        MoVendAndroidManager.productPurchasedEvent += productPurchasedEvent;
        MoVendAndroidManager.productPurchaseFailedEvent += productPurchaseFailedEvent;
        MoVendAndroidManager.productPurchaseCancelledEvent += productPurchaseCancelledEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        MoVendAndroidManager.productPurchasedEvent -= productPurchasedEvent;
        MoVendAndroidManager.productPurchaseFailedEvent -= productPurchaseFailedEvent;
        MoVendAndroidManager.productPurchaseCancelledEvent -= productPurchaseCancelledEvent;
    }

    void productPurchasedEvent(string productId, string purchaseType, string transactionId)
    {	
        Debug.Log("productPurchasedEvent - productId: " + productId +
            ", purchaseType: " + purchaseType + ", transactionId: " + transactionId);

		// SendMessage is called without DontRequireReceiver, so Unity logs an error if no
		// component on this GameObject has the method.
		SendMessage("OnProductPurchased", productId);
    }

    void productPurchaseFailedEvent(string productId, string purchaseType)
    {
        Debug.Log("productPurchaseFailedEvent: - productId: " + productId +
            ", purchaseType: " + purchaseType);

		SendMessage("ShowError", "Unable to purchase key");
    }

    void productPurchaseCancelledEvent(string productId, string purchaseType)
    {
        Debug.Log("productPurchaseCancelledEvent: - productId: " + productId +
            ", purchaseType: " + purchaseType);

		SendMessage("HideUnlockWorld");
    }
}
