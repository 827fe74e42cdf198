// Stand-in for Unibill's Unibiller: initialises with the products of Resources/unibillInventory (a JSON array of {"id", "name"}) plus any given at run time; every purchase answers unpaid through onPurchaseFailed, and only a test's own CompletePurchaseForTest call completes one. Its subscribers, products and purchases last one run of the app (until EngineLoop.Reset).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Unibill;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum UnibillError
{
	BILLING_SERVICE_IN_BACKGROUND,
	BILLING_SERVICE_INVALID_PUBLIC_KEY_ERROR,
	BILLING_SERVICE_INVALID_VERSION,
	BILLING_SERVICE_NOT_SUPPORTED,
	BILLING_SERVICE_ERROR,
	BILLING_SERVICE_USER_ERROR,
	BILLING_SERVICE_VERIFICATION_FAILED,
	BILLING_SERVICE_VERIFICATION_NO_RESPONSE,
	BILLING_SERVICE_VERIFICATION_TIMEOUT,
	INTERNAL_ERROR_BILLING_SERVICE_NOT_STARTED,
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }

	public PurchasableItem(string id, string name)
	{
		Id = id;
		this.name = name ?? id;
	}
}

public static class Unibiller
{
	const string InventoryPath = "unibillInventory";

	static readonly List<PurchasableItem> items = new List<PurchasableItem>();
	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	// A new run of the app starts with no subscribers, products or purchases.
	static Unibiller()
	{
		EngineLoop.Resetting += () => { onBillerReady = null; onTransactionsRestored = null; onPurchaseFailed = null; onPurchaseCompleteEvent = null; items.Clear(); purchaseCounts.Clear(); };
	}

	public static UnibillError[] Errors { get; private set; } = new UnibillError[0];
	public static PurchasableItem[] AllPurchasableItems { get { return items.ToArray(); } }

	public static void Initialise(List<PurchasableItem> runtimeProducts = null)
	{
		items.Clear();
		var inventory = Resources.Load<TextAsset>(InventoryPath);
		if (inventory != null)
			foreach (var entry in JArray.Parse(inventory.text))
				Add(new PurchasableItem((string)entry["id"], (string)entry["name"]));
		if (runtimeProducts != null) foreach (var item in runtimeProducts) Add(item);
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	static void Add(PurchasableItem item)
	{
		if (item == null || string.IsNullOrEmpty(item.Id)) return;
		items.RemoveAll(i => i.Id == item.Id);
		items.Add(item);
	}

	public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return item != null && purchaseCounts.TryGetValue(item.Id, out var count) ? count : 0;
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, PurchaseFailureReason.BillingUnavailable));
	}

	public static void CompletePurchaseForTest(string itemId)
	{
		var item = GetPurchasableItemById(itemId) ?? new PurchasableItem(itemId, itemId);
		purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
		onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, "test-receipt:" + item.Id + ":" + Guid.NewGuid().ToString("N")));
	}
}

namespace Unibill
{
	public enum PurchaseFailureReason { UserCancelled, BillingUnavailable }

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }
		public PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }
		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason) { PurchasedItem = item; Reason = reason; }
	}
}
