// Stand-in for the Soltabex in-app purchase SDK (app store billing). It answers unpaid: every
// purchase fails unless a test's own call to SucceedNextPurchase made the next one succeed.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

public static class SoltabexIAP
{
	public class SoltabexProduct
	{
		public string productIdentifier;

		public SoltabexProduct(string productIdentifier)
		{
			this.productIdentifier = productIdentifier;
		}
	}

	public class SoltabexTransaction
	{
		public SoltabexProduct product;
		public int quantity;

		public SoltabexTransaction(SoltabexProduct product, int quantity)
		{
			this.product = product;
			this.quantity = quantity;
		}
	}

	/// <summary>
	/// The registered products by identifier.
	/// </summary>
	public static Dictionary<string, SoltabexProduct> Products = new Dictionary<string, SoltabexProduct>();

	public static event Action<SoltabexTransaction> PurchaseSucceeded;
	public static event Action<SoltabexTransaction> PurchaseFailed;

	private static bool succeedNextPurchase;

	/// <summary>
	/// Registers the products; one already registered stays as it is.
	/// </summary>
	public static void AddProducts(string[] productIdentifiers)
	{
		foreach (string productIdentifier in productIdentifiers)
		{
			if (!Products.ContainsKey(productIdentifier))
				Products.Add(productIdentifier, new SoltabexProduct(productIdentifier));
		}
	}

	/// <summary>
	/// For tests: the next purchase succeeds, as if it were paid.
	/// </summary>
	public static void SucceedNextPurchase()
	{
		succeedNextPurchase = true;
	}

	/// <summary>
	/// Answers at once through PurchaseSucceeded or PurchaseFailed.
	/// </summary>
	public static void PurchaseItem(SoltabexProduct product, int quantity)
	{
		bool paid = succeedNextPurchase;
		succeedNextPurchase = false;
		Runtime.Log("store: " + product.productIdentifier + " x" + quantity + (paid ? " purchased" : " failed (unpaid)"));

		Action<SoltabexTransaction> handler = paid ? PurchaseSucceeded : PurchaseFailed;
		if (handler != null)
			handler(new SoltabexTransaction(product, quantity));
	}
}
