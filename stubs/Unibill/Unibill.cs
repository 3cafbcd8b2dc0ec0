// Stand-in for the Unibill billing plugin: a store that answers unpaid. It is ready at once, knows
// each item the game asks about, ends every purchase as cancelled, restores nothing and holds no
// receipt. Only a test's own call to Unibiller.recordPurchaseForTest records a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
	public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

	public enum PurchaseType { Consumable, NonConsumable, Subscription }

	/// <summary>An item of the store. The stand-in knows no prices, so the price texts are null
	/// and the price is 0.</summary>
	public class PurchasableItem
	{
		public PurchasableItem(string id) { Id = id; name = id; }
		public string Id { get; private set; }
		public string name { get; private set; }
		public PurchaseType PurchaseType { get; set; } = PurchaseType.NonConsumable;
		public string localizedPriceString { get; set; }
		public string isoCurrencySymbol { get; set; }
		public decimal priceInLocalCurrency { get; set; }
		/// <summary>The receipt of the item's last recorded purchase, null when there is none.</summary>
		public string receipt { get; set; }
	}

	public class PurchaseEvent
	{
		public PurchaseEvent(PurchasableItem purchasedItem, bool isNewPurchase, string receipt, string transactionId)
		{
			PurchasedItem = purchasedItem;
			IsNewPurchase = isNewPurchase;
			Receipt = receipt;
			TransactionId = transactionId;
		}
		public PurchasableItem PurchasedItem { get; private set; }
		public bool IsNewPurchase { get; private set; }
		public string Receipt { get; private set; }
		public string TransactionId { get; private set; }
	}

	public class PurchaseFailedEvent
	{
		public PurchaseFailedEvent(PurchasableItem purchasedItem, string reason, string message)
		{
			PurchasedItem = purchasedItem;
			Reason = reason;
			Message = message;
		}
		public PurchasableItem PurchasedItem { get; private set; }
		public string Reason { get; private set; }
		public string Message { get; private set; }
	}

	public static class Unibiller
	{
		static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
		static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
		static int transactions;

		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		/// <summary>Nothing is ever refunded, so this event is never raised.</summary>
		public static event Action<PurchasableItem> onPurchaseRefunded { add { } remove { } }

		// A new run of the game (UnityStandIn.Runtime.Reset) brings its own listeners.
		static Unibiller()
		{
			UnityStandIn.Runtime.resetting += () => { onBillerReady = null; onTransactionsRestored = null; onPurchaseFailed = null; onPurchaseCompleteEvent = null; };
		}

		/// <summary>Reports the biller ready at once.</summary>
		public static void Initialise()
		{
			Debug.Log("Unibill stand-in: initialised (unpaid store)");
			if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
		}

		/// <summary>The item with that id; null for a null or empty id.</summary>
		public static PurchasableItem GetPurchasableItemById(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			if (!items.TryGetValue(id, out PurchasableItem item)) items[id] = item = new PurchasableItem(id);
			return item;
		}

		public static int GetPurchaseCount(PurchasableItem item)
		{
			return item != null && purchaseCounts.TryGetValue(item.Id, out int count) ? count : 0;
		}

		/// <summary>Nothing is paid: the purchase ends as cancelled by the user.</summary>
		public static void initiatePurchase(PurchasableItem item)
		{
			Debug.Log("Unibill stand-in: purchase of " + item.Id + " cancelled (unpaid store)");
			if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(item, "USER_CANCELLED", "The stand-in store takes no payment"));
		}

		/// <summary>Finds no earlier purchase: nothing is restored, so the restore reports no success.</summary>
		public static void restoreTransactions()
		{
			Debug.Log("Unibill stand-in: restore found no purchases");
			if (onTransactionsRestored != null) onTransactionsRestored(false);
		}

		/// <summary>Forgets every recorded purchase and receipt.</summary>
		public static void clearTransactions()
		{
			purchaseCounts.Clear();
			foreach (PurchasableItem item in items.Values) item.receipt = null;
		}

		/// <summary>For tests only: records a purchase of the item with that receipt and raises the
		/// purchase-completed event, as the store would after a payment.</summary>
		public static void recordPurchaseForTest(string itemId, string receipt)
		{
			PurchasableItem item = GetPurchasableItemById(itemId);
			purchaseCounts[itemId] = GetPurchaseCount(item) + 1;
			item.receipt = receipt;
			transactions++;
			Debug.Log("Unibill stand-in: test purchase of " + itemId + " recorded");
			if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, true, receipt, "test-transaction-" + transactions));
		}
	}
}
