// Stand-in for the Android in-app billing plug-in. The store connects and lists the products added,
// but a purchase is not paid: it fails with a billing error. Only tests set TestPaid. Answers come on
// the next frame, as the store's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public const int BILLING_OK = 0, BILLING_ERROR = 6, ITEM_NOT_OWNED = 8;

	public static bool TestPaid { get; set; }
	// SKU -> price as the store lists it; the host fills it.
	public static readonly Dictionary<string, string> StorePrices = new Dictionary<string, string>();

	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;

	public static AndroidInAppPurchaseManager Client { get { return Instance; } }

	public readonly BillingInventory Inventory = new BillingInventory();
	public bool IsInventoryLoaded { get; private set; }
	readonly List<Action> answers = new List<Action>();

	public void AddProduct(string sku)
	{
		// Title is just the SKU in this stub; from the store, the title is the name given in the
		// product listing.
		Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, Title = sku });
	}

	public void LoadStore(string key)
	{
		NativeCalls.Record("billing: connect");
		answers.Add(() => Answer(ActionBillingSetupFinished, BILLING_OK, "Setup successful", null));
	}

	public void RetrieveProducDetails()
	{
		answers.Add(() =>
		{
			foreach (GoogleProductTemplate product in Inventory.Products)
			{
				string price;
				product.LocalizedPrice = StorePrices.TryGetValue(product.SKU, out price) ? price : string.Empty;
				product.OriginalJson = "{\"productId\":\"" + product.SKU + "\",\"price\":\"" + product.LocalizedPrice + "\"}";
			}
			IsInventoryLoaded = true;
			Answer(ActionRetrieveProducsFinished, BILLING_OK, Inventory.Products.Count + " products", null);
		});
	}

	public void Purchase(string sku)
	{
		bool paid = TestPaid;
		NativeCalls.Record("billing: purchase " + sku + (paid ? " (paid)" : " (unpaid)"));
		GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = sku, originalJson = "{\"productId\":\"" + sku + "\"}" };
		if (paid)
			Inventory.Purchases.Add(purchase);
		answers.Add(() => Answer(ActionProductPurchased, paid ? BILLING_OK : BILLING_ERROR, paid ? "Purchased" : "Billing error: payment not made", purchase));
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.SKU == sku);
		NativeCalls.Record("billing: consume " + sku + (purchase == null ? " (not owned)" : string.Empty));
		Inventory.Purchases.Remove(purchase);
		answers.Add(() => Answer(ActionProductConsumed, purchase == null ? ITEM_NOT_OWNED : BILLING_OK, purchase == null ? "Item not owned" : "Consumed",
			purchase ?? new GooglePurchaseTemplate { SKU = sku, originalJson = string.Empty }));
	}

	void Update()
	{
		Action[] due = answers.ToArray();
		answers.Clear();
		foreach (Action answer in due)
			answer();
	}

	static void Answer(Action<BillingResult> listeners, int response, string message, GooglePurchaseTemplate purchase)
	{
		if (listeners != null)
			listeners(new BillingResult { response = response, message = message, purchase = purchase });
	}
}

public class BillingInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string sku)
	{
		return Purchases.Exists(p => p.SKU == sku);
	}
}

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == AndroidInAppPurchaseManager.BILLING_OK; } }
}

public class GoogleProductTemplate
{
	public string SKU, Title, LocalizedPrice, OriginalJson;
}

public class GooglePurchaseTemplate
{
	public string SKU, originalJson;
}
