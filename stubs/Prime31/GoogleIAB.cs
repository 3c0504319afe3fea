// Stand-in for Prime31's GoogleIAB (Google Play in-app billing), written from this game's calls:
// init, queryInventory, purchaseProduct, consumeProduct, unbindService. It answers as a device
// on which nothing can be paid: every answer comes through GoogleIABManager's events on a later
// frame, never inside the call, and says billing is not supported / the query, purchase or
// consume failed. No start, setting or command changes that; only a test's own call to
// TestSetUp may make it answer otherwise, to check the game's crediting code.
// Global namespace: the game's callers have no `using Prime31`.
using System.Collections.Generic;

public static class GoogleIAB
{
	static bool s_billingSupported;
	static List<GoogleSkuInfo> s_products = new List<GoogleSkuInfo>();
	static bool s_purchaseSucceeds;
	static bool s_consumeSucceeds;
	static List<GooglePurchase> s_owned = new List<GooglePurchase>();

	// For tests only. billingSupported: init answers billingSupportedEvent (else
	// billingNotSupportedEvent). products: what queryInventory reports for the asked ids (matched on
	// GoogleSkuInfo.productId). purchaseSucceeds: purchaseProduct answers purchaseSucceededEvent
	// with a Purchased GooglePurchase of that id, which is then owned (else purchaseFailedEvent).
	// consumeSucceeds: consumeProduct of an owned id answers consumePurchaseSucceededEvent and the
	// purchase is no longer owned (else, or when the id is not owned, consumePurchaseFailedEvent).
	// ownedPurchases: purchases already owned, not yet consumed, reported by queryInventory.
	// Nothing is paid unless billingSupported and the respective flag are true.
	public static void TestSetUp(bool billingSupported, IEnumerable<GoogleSkuInfo> products = null, bool purchaseSucceeds = false, bool consumeSucceeds = false, IEnumerable<GooglePurchase> ownedPurchases = null)
	{
		s_billingSupported = billingSupported;
		s_products = products != null ? new List<GoogleSkuInfo>(products) : new List<GoogleSkuInfo>();
		s_purchaseSucceeds = purchaseSucceeds;
		s_consumeSucceeds = consumeSucceeds;
		s_owned = ownedPurchases != null ? new List<GooglePurchase>(ownedPurchases) : new List<GooglePurchase>();
	}

	// For tests only: back to the unpaid device, answers not yet delivered dropped.
	public static void TestReset()
	{
		TestSetUp(false);
		GoogleIABManager.DropPending();
	}

	public static void init(string publicKey)
	{
		if (s_billingSupported) GoogleIABManager.Later(GoogleIABManager.RaiseBillingSupported);
		else GoogleIABManager.Later(() => GoogleIABManager.RaiseBillingNotSupported("Billing is not supported on this device."));
	}

	public static void queryInventory(string[] skus)
	{
		if (!s_billingSupported)
		{
			GoogleIABManager.Later(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing is not supported on this device."));
			return;
		}
		List<string> asked = new List<string>(skus);
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (GoogleSkuInfo sku in s_products)
			if (asked.Contains(sku.productId)) found.Add(sku);
		List<GooglePurchase> owned = new List<GooglePurchase>(s_owned);
		GoogleIABManager.Later(() => GoogleIABManager.RaiseQueryInventorySucceeded(owned, found));
	}

	public static void purchaseProduct(string sku)
	{
		if (!s_billingSupported || !s_purchaseSucceeds)
		{
			GoogleIABManager.Later(() => GoogleIABManager.RaisePurchaseFailed("The purchase was not made."));
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		s_owned.Add(purchase);
		GoogleIABManager.Later(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = null;
		if (s_billingSupported && s_consumeSucceeds)
			owned = s_owned.Find(p => p.productId == sku);
		if (owned == null)
		{
			GoogleIABManager.Later(() => GoogleIABManager.RaiseConsumePurchaseFailed("Nothing to consume."));
			return;
		}
		s_owned.Remove(owned);
		GoogleIABManager.Later(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(owned));
	}

	public static void unbindService() { }
}
