/*
 * Wraps OpenIAB in-app billing as a single persistent instance. Start keeps the first instance,
 * destroys later duplicates, subscribes to the billing events, maps each internal SKU to its
 * Google Play SKU and initializes billing. A purchase call builds the product id from a price
 * string, stores a single success target and starts the store flow. When the success event
 * arrives, the purchase is consumed and that target is notified. Failure events are only logged,
 * so a failed or cancelled purchase invokes no caller callback.
 */
using UnityEngine;
using OnePF;
using System;
using System.Text.RegularExpressions;
using UnityEngine.Events;

public class PurchaseInappHandler : MonoBehaviour {
    /// <summary>
    /// Set by the first instance whose Start runs; later copies destroy themselves, so callers
    /// reach the handler through this field.
    /// </summary>
    public static PurchaseInappHandler mInstance;
    /// <summary>
    /// At most one of these two holds the pending purchase's success target, because each Purchase
    /// overload sets one and clears the other.
    /// </summary>
    Action<bool> actionSuccess;
    UnityEvent observerSuccess;
    void Start()
    {
        if (mInstance)
        {
            Destroy(gameObject);
        }
        else
        {

            mInstance = this;
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;


            // The internal id on the left is what the shop overload of Purchase builds from the
            // price digits; it is mapped to the Google store SKU on the right.
            OpenIAB.mapSku("archerfight_product_pelsarex_099", OpenIAB_Android.STORE_GOOGLE, "sticky_item_099");
            OpenIAB.mapSku("archerfight_product_pelsarex_199", OpenIAB_Android.STORE_GOOGLE, "sticky_item_199");
			OpenIAB.mapSku("archerfight_product_pelsarex_299", OpenIAB_Android.STORE_GOOGLE, "sticky_item_299");
			OpenIAB.mapSku("archerfight_product_pelsarex_499", OpenIAB_Android.STORE_GOOGLE, "sticky_item_499");
			OpenIAB.mapSku("archerfight_product_pelsarex_599", OpenIAB_Android.STORE_GOOGLE, "sticky_item_599");
			OpenIAB.mapSku("archerfight_product_pelsarex_699", OpenIAB_Android.STORE_GOOGLE, "sticky_item_699");
            OpenIAB.mapSku("archerfight_product_pelsarex_899", OpenIAB_Android.STORE_GOOGLE, "sticky_item_899");
            OpenIAB.mapSku("archerfight_product_pelsarex_999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_999");
            OpenIAB.mapSku("archerfight_product_pelsarex_1399", OpenIAB_Android.STORE_GOOGLE, "sticky_item_1399");
            OpenIAB.mapSku("archerfight_product_pelsarex_1499", OpenIAB_Android.STORE_GOOGLE, "sticky_item_1499");
            OpenIAB.mapSku("archerfight_product_pelsarex_1999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_1999");
            OpenIAB.mapSku("archerfight_product_pelsarex_2099", OpenIAB_Android.STORE_GOOGLE, "sticky_item_2099");
            OpenIAB.mapSku("archerfight_product_pelsarex_2999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_2999");
            OpenIAB.mapSku("archerfight_product_pelsarex_3999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_3999");
            OpenIAB.mapSku("archerfight_product_pelsarex_5999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_5999");
            OpenIAB.mapSku("archerfight_product_pelsarex_7999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_7999");
            OpenIAB.mapSku("archerfight_product_pelsarex_8999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_8999");
            OpenIAB.mapSku("archerfight_product_pelsarex_11999", OpenIAB_Android.STORE_GOOGLE, "sticky_item_11999");

            // Pack ids follow the same pattern but are built by the pack overload of Purchase from
            // a float price.
            OpenIAB.mapSku("archerfight_pack_pelsarex_099", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_099");
            OpenIAB.mapSku("archerfight_pack_pelsarex_199", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_199");
            OpenIAB.mapSku("archerfight_pack_pelsarex_299", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_299");
            OpenIAB.mapSku("archerfight_pack_pelsarex_399", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_399");
            OpenIAB.mapSku("archerfight_pack_pelsarex_499", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_499");
            OpenIAB.mapSku("archerfight_pack_pelsarex_599", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_599");
            OpenIAB.mapSku("archerfight_pack_pelsarex_699", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_699");
            OpenIAB.mapSku("archerfight_pack_pelsarex_799", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_799");
            OpenIAB.mapSku("archerfight_pack_pelsarex_899", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_899");
            OpenIAB.mapSku("archerfight_pack_pelsarex_999", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_999");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1099", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1099");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1199", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1199");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1299", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1299");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1399", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1399");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1499", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1499");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1599", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1599");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1699", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1699");
            OpenIAB.mapSku("archerfight_pack_pelsarex_1799", OpenIAB_Android.STORE_GOOGLE, "sticky_pack_1799");

            // Handlers are subscribed before init so that events raised during initialization are
            // not missed.
            InitBilling();
            DontDestroyOnLoad(gameObject);

        }

    }

    /// <summary>
    /// Removes the handlers added in Start, so no billing event reaches this component while it is
    /// disabled or after it is destroyed.
    /// </summary>
    private void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
    #region Init Purchase Methods
    public void InitBilling()
    {
        string base64EncodedString = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        Options option = new Options();
        option.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };

        // Store discovery waits up to 20000 ms; inventory checking at init is turned off, though
        // its timeout is still set to 10 s.
        option.discoveryTimeoutMs = 20000;
        option.checkInventoryTimeoutMs = 10 * 1000;
        option.checkInventory = false;
        // Purchases are verified with the key registered for the Google store in storeKeys below.
        option.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        option.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
        option.storeKeys = new System.Collections.Generic.Dictionary<string, string>() { { OpenIAB_Android.STORE_GOOGLE, base64EncodedString } };

        option.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        OpenIAB.init(option);
    }
    //Purchase common item
    //case ShopView
    public void Purchase(UnityEvent unityEvent,int indexCoin)
    {
        // The shop overload reads the price string of the chosen coin item and strips every
        // character except letters, digits, spaces and hyphens. A price of "$0.99" therefore
        // becomes product id archerfight_product_pelsarex_099. indexCoin must be a valid index
        // into that item list.
        observerSuccess = unityEvent;
        actionSuccess = null;
        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
        string productId = "archerfight_product_pelsarex_" + rgx.Replace(ShopCoinPref.item.items[indexCoin].price, string.Empty);
        OpenIAB.purchaseProduct(productId, string.Empty);
    }
    //Purchase pack
    public void Purchase(Action<bool> action, float price)
    {
        // The pack overload does the same with the float price. 17.99 prints as "17.99", or
        // "17,99" in a comma culture, and becomes archerfight_pack_pelsarex_1799 either way.
        actionSuccess = action;
        observerSuccess = null;
        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
        string productId = "archerfight_pack_pelsarex_" + rgx.Replace(price.ToString(), string.Empty);
        OpenIAB.purchaseProduct(productId, string.Empty);
    }
    /// <summary>
    /// Calls the pack callback with true if set, otherwise invokes the shop event. If neither is
    /// set, the purchase is still consumed but nobody is notified.
    /// </summary>
    private void successpurchase(string itemSuccess)
    {
        if(actionSuccess != null)
        {
            actionSuccess(true);
        }else if(observerSuccess != null)
        {
            observerSuccess.Invoke();
        }    
    }
    #endregion
        #region Billing callbacks
    private void billingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("queryInventorySucceededEvent: " + inventory);

    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    /// <summary>
    /// Lock object held while consuming a purchase and notifying its target.
    /// </summary>
    private readonly System.Object _object = new System.Object();
    /// <summary>
    /// Each successful purchase is consumed at once so the same item can be bought again, and then
    /// the stored target is notified. Consumption results are only logged.
    /// </summary>
    private void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        lock (_object)
        {
            OpenIAB.consumeProduct(purchase);
            successpurchase(purchase.Sku);
        }
    }

    /// <summary>
    /// No stored target is invoked on failure, and the stored target stays set until the next
    /// Purchase call replaces it.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Debug.Log("purchaseFailedEvent: " + errorMessage);
    }

    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }
    #endregion
}
