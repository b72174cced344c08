// Stand-in for the Android Native plugin's Google Play billing: connects and lists products, but every purchase answers unpaid unless a test called SucceedNextPurchase.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
	/// <summary>
	/// The products bought and not consumed yet.
	/// </summary>
	public class ProductInventory
	{
		internal readonly HashSet<string> purchased = new HashSet<string>();

		public bool IsProductPurchased(string sku)
		{
			return purchased.Contains(sku);
		}
	}

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	// Purchases a test allowed with SucceedNextPurchase and not made yet.
	static int paidPurchases;

	readonly ProductInventory inventory = new ProductInventory();
	// Answers wait for the next frame, as the store's answers come back later than the request.
	readonly List<Action> answers = new List<Action>();

	/// <summary>
	/// Lets the next purchase succeed as if paid; only a test calls this.
	/// </summary>
	public static void SucceedNextPurchase()
	{
		paidPurchases++;
	}

	/// <summary>
	/// Forgets the listeners and allowed purchases, for a new run (a new process starts with none).
	/// </summary>
	public static void Clear()
	{
		ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
		paidPurchases = 0;
	}

	/// <summary>
	/// The billing client; Connect starts it.
	/// </summary>
	public static AndroidInAppPurchaseManager Client
	{
		get { return Instance; }
	}

	public ProductInventory Inventory
	{
		get { return inventory; }
	}

	/// <summary>
	/// Connects to the store; ActionBillingSetupFinished answers with success.
	/// </summary>
	public void Connect()
	{
		Answer(delegate
		{
			if (ActionBillingSetupFinished != null)
				ActionBillingSetupFinished(new BillingResult(true, null));
		});
	}

	/// <summary>
	/// Lists the store's products; ActionRetrieveProducsFinished answers with success.
	/// </summary>
	public void RetrieveProducDetails()
	{
		Answer(delegate
		{
			if (ActionRetrieveProducsFinished != null)
				ActionRetrieveProducsFinished(new BillingResult(true, null));
		});
	}

	/// <summary>
	/// Buys the product; ActionProductPurchased answers unpaid (isSuccess false), or paid when a
	/// test called SucceedNextPurchase, and the product is then owned until consumed.
	/// </summary>
	public void Purchase(string sku)
	{
		bool paid = paidPurchases > 0;
		if (paid)
		{
			paidPurchases--;
			inventory.purchased.Add(sku);
		}
		Console.Out.WriteLine("[billing] purchase " + sku + ": " + (paid ? "paid" : "unpaid"));
		Answer(delegate
		{
			if (ActionProductPurchased != null)
				ActionProductPurchased(new BillingResult(paid, sku));
		});
	}

	/// <summary>
	/// Uses up an owned product; ActionProductConsumed answers with success only when it was
	/// owned.
	/// </summary>
	public void Consume(string sku)
	{
		bool owned = inventory.purchased.Remove(sku);
		Answer(delegate
		{
			if (ActionProductConsumed != null)
				ActionProductConsumed(new BillingResult(owned, sku));
		});
	}

	void Answer(Action answer)
	{
		answers.Add(answer);
	}

	void Update()
	{
		if (answers.Count == 0)
			return;
		Action[] due = answers.ToArray();
		answers.Clear();
		for (int i = 0; i < due.Length; i++)
			due[i]();
	}
}
