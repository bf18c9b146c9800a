/*
 * Connects the Google Play billing plugin to the game's purchase events. The init method
 * subscribes once, registers the first four DB.IAP SKUs and loads the store. After billing
 * connects, product details are fetched and any product still owned is consumed. Every successful
 * purchase is consumed before coins are granted. A finished consume either credits the coins
 * directly through GKSIAP.AwardCoinsOnStartup, while the startup flag is set, or raises the item
 * purchase success event that the open popup handles.
 */
using UnityEngine;

public static class GKSIAPAndroid
{

    private static bool listening = false;
	
	static GKSIAPAndroid()
	{

	}
    public static void init()
    {
       
        TELROZONative.LogCatWarning("CALLING INIT");
        // The listening flag keeps repeated init calls from adding the event handlers and products
        // a second time.
        if (listening)
        {
            return;
        }
        listening = true;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        // Requires at least four rows in DB.IAP; any pack after the fourth is not added here.
        AndroidInAppPurchaseManager.Client.AddProduct(DB.IAP[0].googleid);
        AndroidInAppPurchaseManager.Client.AddProduct(DB.IAP[1].googleid);
        AndroidInAppPurchaseManager.Client.AddProduct(DB.IAP[2].googleid);
        AndroidInAppPurchaseManager.Client.AddProduct(DB.IAP[3].googleid);

        // Set before the store loads, so consumes triggered by the owned-product check credit
        // coins without a popup.
        GKSIAP.startup_function_still_loaded = true;

        AndroidInAppPurchaseManager.Instance.LoadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
    }
	
	public static void buyItem(int index)
	{
        TELROZONative.LogCatWarning("Buy item " + DB.IAP[index].googleid + " index " + index + " and store is ready: " + TELROZONative.IsStoreLoaded);
        AndroidInAppPurchaseManager.Instance.Purchase(DB.IAP[index].googleid);
    }
	
	public static void consume(string SKU)
	{	
		AndroidInAppPurchaseManager.Instance.Consume(SKU);
	}

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // Consuming it
        TELROZONative.LogCatWarning("Now doing a consume operation <<<<<<<<<<<<<<<<<<<");
        consume(purchase.SKU);
    }

    /// <summary>
    /// Runs only after a consume succeeds. The coins are credited here, not when the purchase
    /// completes, so a product that is bought but never consumed awards nothing until a later
    /// startup consumes it.
    /// </summary>
    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        if (GKSIAP.startup_function_still_loaded)
        {
            GKSIAP.AwardCoinsOnStartup(purchase.SKU);
            return;
        }
        else
        {
            TELROZOEvents.OnItemPurchaseSuccess(purchase.SKU);
            TELROZONative.LogCatWarning(">>>>>>>>>>>>>>>>>> Now doing the actual consumption operation <<<<<<<<<<<<<<<<<<< " + purchase.SKU);

            // Logs one transaction and one analytics event for every DB.IAP row whose googleid
            // equals the consumed SKU.
            foreach (DBTypes.IAP list_item in DB.IAP)
            {
                if (list_item.googleid == purchase.SKU)
                {
                    TELROZOGoogleAnalithics.LogTransaction(list_item.googleid, list_item.copy, list_item.price, 0, 0);
                    TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, list_item.reward, "Success", list_item.googleid);
                }                    
            }
        }
    }
    
    static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            // A successful purchase only starts a consume; coins follow in OnProductConsumed.
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            TELROZOEvents.OnItemPurchaseFailed(result.purchase.SKU, result.response);
            TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, result.response, "Error", result.purchase.SKU);
        }//if(result.isSuccess)

        TELROZONative.LogCatWarning("Purchased Response: " + result.response.ToString() + " " + result.message);
        TELROZONative.LogCatWarning(result.purchase.originalJson);
    }



    static void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
            TELROZONative.LogCatWarning("Sucessfully consumed product: " + result.purchase.SKU);
        }
        else
        {
            // A failed consume is reported to the popup as a failed purchase, which re-enables its
            // buttons, and the error is also shown in a native message.
            TELROZOEvents.OnItemPurchaseFailed(result.purchase.SKU, result.response);
            TELROZONative.ShowMessage("Product Consume Failed", result.response.ToString() + " " + result.message, string.Empty);
        }
    }
    static void OnBillingConnected(BillingResult result)
    {
        // Unsubscribes itself, so setup is handled only once for each subscription made in init.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        TELROZONative.LogCatWarning("BILLING CONNECTED: " + result.isSuccess);
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }
        TELROZONative.LogCatWarning("Connection Response: " + result.response.ToString() + " " + result.message);
    }

    static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        if (result.isSuccess)
        {
            foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {
                TELROZONative.LogCatWarning(template.Title);
                TELROZONative.LogCatWarning(template.OriginalJson);

                // Consumes every product the inventory still reports as purchased, such as a
                // purchase whose consume did not finish in an earlier session.
                if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(template.SKU))
                {
                    consume(template.SKU);
                }
            }
        }

        else
            TELROZONative.LogCatWarning("Connection Response: " + result.response.ToString() + " " + result.message);
    }
}
