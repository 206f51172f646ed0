// Stand-in for Unibill (Unibiller, PurchasableItem, PurchaseEvent, UnibillError, UnibillState): billing that answers unpaid. Initialise succeeds with the items listed in Resources/unibillInventory (one product id a line); every purchase fails unless a test sets Unibiller.TestPaidPurchases.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }

	internal PurchasableItem(string id)
	{
		Id = id;
		name = id;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public enum UnibillError
{
	ANDROID_FILE_ERROR, ANDROID_ITEM_UNAVAILABLE, ANDROID_LISTING_ERROR, IOS_INVALID_PRODUCT_ID,
	IOS_NO_REQUEST_TO_CANCEL, NO_BILLER_SELECTED, UNIBILL_INTERNAL_ERROR, UNIBILL_NOT_READY
}

public enum UnibillState { SUCCESS, CRITICAL_ERROR, INITIALISE_BILLING_FAIL }

public static class Unibiller
{
	// Set only by tests: purchases then complete with a receipt instead of failing.
	public static bool TestPaidPurchases;

	/// <summary>
	/// This stub never raises onTransactionsRestored or onPurchaseCancelled. Unibill raises them
	/// after a restore and when the store reports a cancelled purchase.
	/// </summary>
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	/// <summary>
	/// Purchase counts live in memory only for this run, and they grow only while TestPaidPurchases
	/// is set. Unibill keeps them in its transaction storage across launches.
	/// </summary>
	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	/// <summary>
	/// Errors is never filled here, so it stays empty even when the inventory asset is missing.
	/// Unibill lists there the problems it met while initialising.
	/// </summary>
	public static UnibillError[] Errors { get; private set; } = new UnibillError[0];
	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

	public static void Initialise()
	{
		List<PurchasableItem> items = new List<PurchasableItem>();
		TextAsset inventory = Resources.Load("unibillInventory") as TextAsset;
		if (inventory != null) {
			foreach (string line in inventory.text.Split('\n')) {
				if (line.Trim().Length > 0)
					items.Add(new PurchasableItem(line.Trim()));
			}
		}
		AllPurchasableItems = items.ToArray();
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static bool NeedsRefresh()
	{
		return false;
	}

	public static void Refreash()
	{
		Initialise();
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return Array.Find(AllPurchasableItems, item => item.Id == id);
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		if (!TestPaidPurchases) {
			if (onPurchaseFailed != null)
				onPurchaseFailed(item);
			return;
		}
		purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent(item, "test-receipt:" + item.Id + ":" + purchaseCounts[item.Id]));
	}
}
