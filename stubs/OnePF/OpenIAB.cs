// Stands in for OpenIAB (OnePF), the in-app billing plug-in behind PurchaseInappHandler. There is no
// store: every purchase is answered unpaid (purchaseFailedEvent). Answers come at once, inside the call.
// Only for tests: OpenIAB.answerNextPurchasePaid() makes the next purchase answer paid
// (purchaseSucceededEvent with a Purchase of that sku); the game never calls it.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public int discoveryTimeoutMs;
        public int checkInventoryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public SearchStrategy storeSearchStrategy;
    }

    public class Inventory { }

    public class Purchase
    {
        public string Sku;
        public override string ToString() { return "Purchase " + Sku; }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIABEventManager
    {
#pragma warning disable CS0067 // the failures of a store that is not there, and the inventory the game never asks for, are never raised
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore CS0067

        internal static void billingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void purchased(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void purchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
        internal static void consumed(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
    }

    public static class OpenIAB
    {
        static bool nextPaid;

        // Only for tests: the next purchaseProduct answers paid instead of unpaid.
        public static void answerNextPurchasePaid() { nextPaid = true; }

        // No store here, so there is nothing to name the product to.
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            OpenIABEventManager.billingSupported();
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            bool paid = nextPaid;
            nextPaid = false;
            if (paid)
                OpenIABEventManager.purchased(new Purchase { Sku = sku });
            else
                OpenIABEventManager.purchaseFailed(1, "unpaid: " + sku + " (billing stand-in)");
        }

        public static void consumeProduct(Purchase purchase)
        {
            OpenIABEventManager.consumed(purchase);
        }
    }
}
