// Stand-in for the Android in-app billing plug-in: no payment can be taken on this machine, so a purchase fails unpaid unless a test turns CompletePurchasesForTest on.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Billing response codes as the platform reports them.
	public const int RESULT_USER_CANCELED = 1;
	public const int RESULT_BILLING_UNAVAILABLE = 3;

	// Off by default; only a test's own code may set it. No start, setting or game code does.
	public static bool CompletePurchasesForTest;

	// Bought and not yet consumed, as the store keeps them for the account.
	private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();

	public static bool isBound { get; private set; }

	public static void init(string publicKey)
	{
		isBound = true;
		Debug.Log("GoogleIAB: billing service bound");
	}

	public static void unbindService()
	{
		isBound = false;
	}

	// Every purchase the account owns and has not consumed.
	public static void queryPurchases(Action<List<GooglePurchase>> succeeded, Action<string> failed)
	{
		if (!isBound)
		{
			failed("billing service not bound");
			return;
		}
		succeeded(new List<GooglePurchase>(s_Owned));
	}

	public static void purchaseProduct(string sku, Action<GooglePurchase> succeeded, Action<string, int> failed)
	{
		if (!isBound || !CompletePurchasesForTest)
		{
			Debug.Log("GoogleIAB: purchase of " + sku + " failed: no payment can be taken here");
			failed("Billing unavailable", RESULT_BILLING_UNAVAILABLE);
			return;
		}
		string token = Guid.NewGuid().ToString("N");
		GooglePurchase p = new GooglePurchase();
		p.orderId = "TEST." + token.Substring(0, 16);
		p.productId = sku;
		p.purchaseToken = token;
		p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseToken\":\"" + token + "\"}";
		// The platform signs the receipt with the store's key, which no one has here: it stays unsigned.
		p.signature = string.Empty;
		s_Owned.Add(p);
		succeeded(p);
	}

	public static bool consumeProduct(GooglePurchase purchase)
	{
		return s_Owned.RemoveAll(p => p.purchaseToken == purchase.purchaseToken) > 0;
	}
}
