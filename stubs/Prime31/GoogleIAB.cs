// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB): answers unpaid unless a test sets it to pay.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB
{
	static bool paying;
	static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
	static readonly List<GooglePurchase> purchases = new List<GooglePurchase>();
	public static readonly List<string> consumed = new List<string>();

	static GoogleIAB()
	{
		Engine.resetting += delegate
		{
			paying = false;
			prices.Clear();
			purchases.Clear();
			consumed.Clear();
		};
	}

	public static void setPaying(bool pay)
	{
		paying = pay;
	}

	public static void setPrice(string sku, string price)
	{
		prices[sku] = price;
	}

	/// <summary>
	/// Empty here; the plug-in binds to the billing service and reports whether billing is
	/// supported.
	/// </summary>
	public static void init(string publicKey)
	{
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Later(delegate
		{
			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				string price;
				skuInfos.Add(new GoogleSkuInfo(sku, prices.TryGetValue(sku, out price) ? price : ""));
			}
			GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(purchases), skuInfos);
		});
	}

	/// <summary>
	/// Unless setPaying(true) was called this returns with no event, whereas the plug-in reports a
	/// cancelled purchase through its failure event.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		if (!paying)
			return;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["orderId"] = Guid.NewGuid().ToString();
		data["productId"] = sku;
		data["purchaseToken"] = Guid.NewGuid().ToString("N");
		data["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		string purchaseData = JsonSerializer.Serialize(data);
		string signature = Guid.NewGuid().ToString("N");
		Engine.Later(delegate
		{
			data["originalJson"] = purchaseData;
			data["signature"] = signature;
			purchases.Add(new GooglePurchase(data));
			GoogleIABManager.purchaseCompleteAwaitingVerification(purchaseData, signature);
		});
	}

	/// <summary>
	/// Only records and drops the purchase, with no consume event, unlike the plug-in, which
	/// consumes through Google Play and reports the result by event.
	/// </summary>
	public static void consumeProduct(string sku)
	{
		consumed.Add(sku);
		purchases.RemoveAll(delegate(GooglePurchase purchase) { return purchase.productId == sku; });
	}
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;

	static GoogleIABManager()
	{
		Engine.resetting += delegate
		{
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null;
		};
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void purchaseCompleteAwaitingVerification(string purchaseData, string signature)
	{
		if (purchaseCompleteAwaitingVerificationEvent != null)
			purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
	}
}

public class GooglePurchase
{
	public string productId { get; private set; }
	public string originalJson { get; private set; }
	public string signature { get; private set; }

	public GooglePurchase(Dictionary<string, object> dict)
	{
		if (dict == null)
			return;
		productId = text(dict, "productId");
		originalJson = text(dict, "originalJson");
		signature = text(dict, "signature");
	}

	static string text(Dictionary<string, object> dict, string key)
	{
		object value;
		return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }

	internal GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}
}
