/*
 * Wraps Unibill in-app purchasing. The constructor subscribes to Unibiller events, and isInit, set
 * by onBillerReady, gates most public calls. Each completed purchase, whether new or restored, is
 * first verified by storeManager.iapVerificationService and only then recorded in a
 * PurchaseStoreEncryptedDb, after which the purchaseStateChanged and onItemPurchased signals fire.
 * Three flags (isRestoreInProgress, isSilentVerificationInProgress, isSlientRestore) decide
 * whether the wait indicator is shown and whether verification listeners stay attached across
 * several results. Silent verification checks avatar items that Unibill knows about but local
 * storage lacks. A failed visible verification offers a retry popup.
 */
using System;
using System.Collections.Generic;
using ICallable = Boo.Lang.ICallable;
using SimpleJSON;
using Unibill;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PurchaseManager
{
	/// <summary>
	/// onItemPurchased carries one of these states together with an item id.
	/// </summary>
	[Serializable]
	public enum PurchaseState : int
	{
		Success = 0,
		Cancelled = 1,
		Failed = 2,
		Item_Not_Found = 3,
		Error = 4,
		Item_already_purchased = 5,
	}

	/// <summary>
	/// Carries hasPurchasedAnything() after a successful restore, a refund, or a purchase recorded
	/// outside a restore.
	/// </summary>
	public Signal1 purchaseStateChanged = new Signal1(typeof(bool));

	/// <summary>
	/// On success the id is the Unibill item id. The early failures in purchaseItem instead send
	/// the store id mapped through AppConfig.IAPIds.
	/// </summary>
	public Signal2 onItemPurchased = new Signal2(typeof(PurchaseState), typeof(string));

	/// <summary>
	/// Also receives false when the retry popup is cancelled during a restore.
	/// </summary>
	public Signal1 onPurchasesRestored = new Signal1(typeof(bool));

	private OkContinue retryPopup;

	private MessagePopup restorePopup;

	private StoreManager storeManager;

	private string restoreInitiatedAt;

	private PurchaseStore storage;

	private readonly double updateInterval = 1;

	private double updateIntervalCounter;

	private int newBallRateInSec;

	private int currentBallCap;

	private bool isInit;

	private bool isRestoreInProgress;

	//Used for verifying purchase verification while loading avatar
	private bool isSilentVerificationInProgress;

	/// <summary>
	/// Maps store ids to receipts that are waiting for silent verification. Each result removes its
	/// entry, and once the map is empty the verification listeners are detached.
	/// </summary>
	private Dictionary<string, string> slientVerReceipts;

	/// <summary>
	/// Keeps init from subscribing the Unibiller handlers twice.
	/// </summary>
	private bool unibillInitStarted;

	/// <summary>
	/// When true, the restore neither shows nor hides the wait indicator.
	/// </summary>
	private bool isSlientRestore;

	/// <summary>
	/// If the inventory resource is missing, this returns before init runs and before storage is
	/// created.
	/// </summary>
	public PurchaseManager(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		if (Resources.Load("unibillInventory.json") == null)
		{
			Debug.LogError("Unibill Error: You must define your purchasable inventory within the inventory editor!");
			return;
		}
		init();
		storage = new PurchaseStoreEncryptedDb(storeManager.configStore);
	}

	/// <summary>
	/// The handlers are attached before Unibiller.Initialise, so onBillerReady is already
	/// subscribed when initialisation reports its state.
	/// </summary>
	private void init()
	{
		if (unibillInitStarted)
		{
			return;
		}
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onPurchaseFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchaseCompleted;
		Unibiller.onPurchaseRefunded += onPurchaseRefunded;
		Unibiller.Initialise();
		unibillInitStarted = true;
	}

	/// <summary>
	/// SUCCESS_WITH_ERRORS also counts as ready. Any other state leaves the getters returning their
	/// empty defaults and makes purchaseItem dispatch Error.
	/// </summary>
	private void onBillerReady(UnibillState state)
	{
		if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS)
		{
			Debug.Log("Unibill: onBillerReady:" + state);
			isInit = true;
		}
		else
		{
			Debug.LogError("Unibill Error: Unibill could not initialize successfully");
			isInit = false;
		}

	}

	/// <summary>
	/// Clears isRestoreInProgress before dispatching. The retry popup's cancel handler also calls
	/// this with false to end a restore.
	/// </summary>
	private void onTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
		isRestoreInProgress = false;
		if (success)
		{
			purchaseStateChanged.dispatch(hasPurchasedAnything());
			onPurchasesRestored.dispatch(true);
			if (!isSlientRestore)
			{
				App.Instance().hideServerWaitIndicator();
			}
		}
		else
		{
			onPurchasesRestored.dispatch(false);
			if (!isSlientRestore)
			{
				App.Instance().hideServerWaitIndicator();
			}
		}

	}

	/// <summary>
	/// Runs for both new and restored purchases. Outside a restore it ends any silent verification,
	/// so the verification handlers return to visible mode. onPurchaseCompleted2 runs only after
	/// the server accepts the receipt.
	/// </summary>
	private void onPurchaseCompleted(PurchaseEvent e)
	{
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log(string.Format("{0} has now been purchased {1} times, typeof {2}. isRestoreInProgress: {3}", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem), e.Receipt.GetType(), isRestoreInProgress));

		if (!isRestoreInProgress)
		{
			isSilentVerificationInProgress = false;
		}
		verifyReceiptWithGarteNo(e, new PurchaseEventCallback(onPurchaseCompleted2));
	}

	/// <summary>
	/// Only new purchases with a token in AppConfig.adjustIapTokens are reported to Adjust along
	/// with price, currency, receipt and transaction id. Restored purchases are recorded but not
	/// reported.
	/// </summary>
	private void onPurchaseCompleted2(PurchaseEvent purchaseEvent)
	{
		string msg = purchaseEvent.PurchasedItem.Id;
		recordPurchase(msg);
		if (purchaseEvent.IsNewPurchase)
		{
			if (AppConfig.adjustIapTokens.ContainsKey(msg))
			{
				string adId = (string)AppConfig.adjustIapTokens[msg];
				double revenue = (double)purchaseEvent.PurchasedItem.priceInLocalCurrency;
				string currency = purchaseEvent.PurchasedItem.isoCurrencySymbol;
				string signature = purchaseEvent.Receipt;
				string purchaseId = purchaseEvent.TransactionId;

				AdjustManager.PurchaseEvent(adId, revenue, currency, signature, purchaseId);
			}
			else
			{
				Debug.LogError("Purchase: Unable to find adjust purchase event token (purchaseItemId = " + msg + ")");
			}
		}
		else
		{
			Debug.Log("Purchase: Not sending restored purchase to adjust (purchaseItemId = " + msg + ")");
		}
	}

	private void onPurchaseCancelled(PurchasableItem item)
	{
		onItemPurchased.dispatch(PurchaseState.Cancelled, item.Id);
		App.Instance().hideServerWaitIndicator();
	}

	/// <summary>
	/// Hides the wait indicator that purchaseItem showed.
	/// </summary>
	private void onPurchaseFailed(PurchaseFailedEvent @event)
	{
		Debug.LogError(String.Format("onPurchaseFailed. Id: {0} - Reason: {1} - Message: {2}", @event.PurchasedItem.Id, @event.Reason, @event.Message));
		onItemPurchased.dispatch(PurchaseState.Failed, @event.PurchasedItem.Id);
		App.Instance().hideServerWaitIndicator();
	}

	/// <summary>
	/// Removes the item from local storage only; Unibill's own count is left as it is.
	/// </summary>
	private void onPurchaseRefunded(PurchasableItem item)
	{
		storage.remove(item.Id);
		purchaseStateChanged.dispatch(hasPurchasedAnything());
		App.Instance().hideServerWaitIndicator();
	}

	/// <summary>
	/// Like the getters below, this needs isInit, network access and a non-empty id. Otherwise it
	/// returns a default (here string.Empty). The argument is an app key, which AppConfig.IAPIds
	/// maps to the store id.
	/// </summary>
	public virtual string getLocalizedProductPrice(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null && purchasableItem.localizedPriceString != null)
			{
				return purchasableItem.localizedPriceString;
			}
		}
		return string.Empty;
	}

	public virtual double getProductPrice(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null)
			{
				return Convert.ToDouble(purchasableItem.priceInLocalCurrency);
			}
		}
		return 0;
	}

	/// <summary>
	/// Unlike its neighbours, this takes the store id directly, with no AppConfig.IAPIds lookup.
	/// </summary>
	public virtual string getLocalizedProductCurrency(string iAppId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(iAppId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(iAppId);

			if (purchasableItem != null)
			{
				return purchasableItem.isoCurrencySymbol;
			}
		}

		return null;
	}

	public virtual float getLocalizedProductAmount(string iAppId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(iAppId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(iAppId);

			if (purchasableItem != null)
			{
				return (float)purchasableItem.priceInLocalCurrency;
			}
		}
		return 0;
	}

	public virtual PurchaseStore getPurchaseStore()
	{
		return storage;
	}

	public virtual string getLocalizedProductPriceWithoutCountryName(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null && purchasableItem.localizedPriceString != null && purchasableItem.isoCurrencySymbol != null)
			{
				// A localizedPriceString of "1.99 USD" with isoCurrencySymbol "USD" becomes "1.99
				// ", keeping the trailing space.
				return purchasableItem.localizedPriceString.Replace(purchasableItem.isoCurrencySymbol, string.Empty);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Asks Unibill's purchase count and ignores local storage.
	/// </summary>
	public virtual bool isPurchasedFromUnibill(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null && Unibiller.GetPurchaseCount(purchasableItem as PurchasableItem) > 0)
			{
				return true;
			}
		}
		return false;
	}

	public virtual string getReceiptFromUnibill(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null)
			{
				return purchasableItem.receipt;
			}
		}
		return null;
	}

	/// <summary>
	/// These three ids always count as owned. Any other id is checked in local storage only, never
	/// in Unibill.
	/// </summary>
	public virtual bool isPurchased(string purchasableId)
	{
		//if item id are basic, standard or m_f_standard, consider it as already purchased
		if (purchasableId.Equals("stickBasic") || purchasableId.Equals("standard") || purchasableId.Equals("M_F_standard"))
		{
			return true;
		}
		return getPurchased(AppConfig.IAPIds[purchasableId] as string);
	}

	/// <summary>
	/// Queues the Unibill receipt, keyed by store id, when local storage lacks the item but Unibill
	/// has a non-empty receipt for it.
	/// </summary>
	private void checkAvatarItemStatus(string purchasableId)
	{
		if (purchasableId.Equals("stickBasic") || purchasableId.Equals("standard") || purchasableId.Equals("M_F_standard"))
		{
			return;
		}

		if (slientVerReceipts == null)
		{
			slientVerReceipts = new Dictionary<string, string>();
		}

		//If the item is not available in our storage then check Unibill
		if (!getPurchased(AppConfig.IAPIds[purchasableId] as string))
		{
			//Get the purchased information from Unibill
			string itemReceipt = getReceiptFromUnibill(purchasableId);

			//If the receipt information is available, then we need to verify it else we can ignore it
			if (!string.IsNullOrEmpty(itemReceipt))
			{
				slientVerReceipts[AppConfig.IAPIds[purchasableId] as string] = itemReceipt;
			}
		}
	}

	/// <summary>
	/// The silent flag is set first, so the verifications show no indicator and keep their
	/// listeners attached across several results. It is cleared right away when nothing is queued.
	/// </summary>
	public virtual void unlockAvatarItems(STAvatar stAvatar)
	{
		isSilentVerificationInProgress = true;
		this.checkAvatarItemStatus(stAvatar.shoes);
		this.checkAvatarItemStatus(stAvatar.racquet);
		this.checkAvatarItemStatus(stAvatar.clothes);

		if (slientVerReceipts != null && slientVerReceipts.Count > 0)
		{
			// The keys are copied first because verification results remove entries from
			// slientVerReceipts in silentVerRemoveHandlers.
			var itemIds = new List<string>();
			foreach (string key in slientVerReceipts.Keys)
			{
				itemIds.Add(key);
			}

			foreach (string strItemId in itemIds)
			{
				var item = Unibiller.GetPurchasableItemById(strItemId);
				string itemReceipt = slientVerReceipts[strItemId];
				// Builds a PurchaseEvent from the queued receipt so the item goes through the same
				// server verification as a real purchase.
				var purchaseObj = new Unibill.PurchaseEvent(item, false, itemReceipt, string.Empty);

				verifyReceiptWithGarteNo(purchaseObj, new PurchaseEventCallback(this.unlockAvatarItemSuccessCallback));
			}

			itemIds.Clear();
			itemIds = null;
		}
		else
		{
			isSilentVerificationInProgress = false;
		}
	}

	/// <summary>
	/// Stores the id directly, without bundle expansion or signals, then removes it from the queue.
	/// </summary>
	private void unlockAvatarItemSuccessCallback(PurchaseEvent purchaseEvent)
	{
		string purchasableId = purchaseEvent.PurchasedItem.Id;
		storage.purchase(purchasableId);
		this.silentVerRemoveHandlers(purchasableId);
	}

	/// <summary>
	/// Once the queue empties during a silent run, the listeners are detached and the flag cleared.
	/// Any exception, such as the map having been set to null by removeAllPurchases, is swallowed.
	/// </summary>
	private void silentVerRemoveHandlers(string productId)
	{
		try
		{
			slientVerReceipts.Remove(productId);
			if (slientVerReceipts.Count == 0 && isSilentVerificationInProgress)
			{
				this.removeReceiptVerificationListeners();
				isSilentVerificationInProgress = false;
			}
		}
		catch (Exception)
		{
			return;
		}
	}

	public virtual void restorePurchases(string restoreInitiatedAt)
	{
		this.restorePurchases(restoreInitiatedAt, false);
	}

	/// <summary>
	/// Does nothing, and dispatches no signal, when not initialised or offline. isRestoreInProgress
	/// keeps the verification listeners attached while each restored item completes.
	/// </summary>
	public virtual void restorePurchases(string restoreInitiatedAt, bool isSlientRestore)
	{
		if (isInit && NetAvailabiltyService.isAvailable())
		{

			this.restoreInitiatedAt = restoreInitiatedAt;
			this.isSlientRestore = isSlientRestore;

			if (!isSlientRestore)
			{
				App.Instance().showServerWaitIndicator();
			}

			isRestoreInProgress = true;
			Unibiller.restoreTransactions();
		}
	}

	/// <summary>
	/// An already-owned non-consumable reports Item_already_purchased without contacting the store.
	/// The wait indicator is shown only when a purchase is actually started.
	/// </summary>
	public virtual void purchaseItem(string purchasableId)
	{
		if (isInit && NetAvailabiltyService.isAvailable() && !string.IsNullOrEmpty(purchasableId))
		{
			var purchasableItem = Unibiller.GetPurchasableItemById(AppConfig.IAPIds[purchasableId] as string);

			if (purchasableItem != null && purchasableItem.PurchaseType == PurchaseType.NonConsumable && isPurchasedFromUnibill(purchasableId))
			{
				onItemPurchased.dispatch(PurchaseState.Item_already_purchased, AppConfig.IAPIds[purchasableId]);
			}
			else if (purchasableItem != null)
			{
				App.Instance().showServerWaitIndicator();
				Unibiller.initiatePurchase(purchasableItem as PurchasableItem);
			}
			else
			{
				onItemPurchased.dispatch(PurchaseState.Item_Not_Found, AppConfig.IAPIds[purchasableId]);
			}
		}
		else
		{
			onItemPurchased.dispatch(PurchaseState.Error, AppConfig.IAPIds[purchasableId]);
		}
	}

	/// <summary>
	/// Removes three named keys, then clears all other purchases.
	/// </summary>
	public virtual void flush()
	{
		storage.remove("TokensForTournament");
		storage.remove("WildCardsForTournament");
		storage.remove("energyDrinkKey");
		removeAllPurchases();
	}

	/// <summary>
	/// Clears both Unibill transactions and local purchases, detaches the verification listeners
	/// and drops any pending silent queue.
	/// </summary>
	public virtual void removeAllPurchases()
	{
		Unibiller.clearTransactions();
		storage.resetAllPurchases();
		this.removeReceiptVerificationListeners();
		isSilentVerificationInProgress = false;
		if (slientVerReceipts != null)
		{
			slientVerReceipts.Clear();
			slientVerReceipts = null;
		}
	}

	private bool getPurchased(string id)
	{
		return storage.isPurchased(id);
	}

	/// <summary>
	/// If the id matches a promotion bundle's IAP id, the bundle's clothes, racquet and shoe store
	/// ids are recorded in place of the bundle id. During a restore purchaseStateChanged is skipped
	/// here, because onTransactionsRestored dispatches it once at the end. onItemPurchased always
	/// carries the original id.
	/// </summary>
	private void recordPurchase(string id)
	{
		bool bundleRecorded = false;
		//for purchased bundle item
		foreach (PromotionBundle.PromotionName promotionId in PromotionBundle.promotionNames)
		{
			if (id.Equals(PromotionBundle.getIAPId(promotionId)))
			{
				var clothId = PromotionBundle.clotheId(promotionId);
				var racketId = PromotionBundle.racquetId(promotionId);
				var shoeId = PromotionBundle.shoeId(promotionId);

				storage.purchase(AppConfig.IAPIds[clothId] as string);
				storage.purchase(AppConfig.IAPIds[racketId] as string);
				storage.purchase(AppConfig.IAPIds[shoeId] as string);

				bundleRecorded = true;
			}
		}
		if (!bundleRecorded)
		{
			storage.purchase(id);
		}

		if (!isRestoreInProgress)
		{
			purchaseStateChanged.dispatch(hasPurchasedAnything());
		}

		onItemPurchased.dispatch(PurchaseState.Success, id);
	}

	public virtual bool hasPurchasedAnything()
	{
		return (bool)storage.purchaseMade;
	}

	public virtual object isFirstPurchase()
	{
		return storage.isFirstPurchaseMade;
	}

	/// <summary>
	/// Adds listeners on every call and shows the indicator only for visible purchases. The receipt
	/// is verified against the current player's id.
	/// </summary>
	private void verifyReceiptWithGarteNo(PurchaseEvent purchaseEvent, ICallable successCallback)
	{
		if (!isRestoreInProgress && !isSilentVerificationInProgress)
		{
			App.Instance().showServerWaitIndicator();
		}
		storeManager.iapVerificationService.onVerificationSuccess.add(receiptVerificationSuccess);
		storeManager.iapVerificationService.onVerificationFailed.add(receiptVerificationFailure);
		storeManager.iapVerificationService.verifyReceipt(storeManager.accountStore.retrievePlayer().playerId, purchaseEvent, successCallback);
	}

	/// <summary>
	/// In visible mode the listeners are removed before the callback runs. During a restore or a
	/// silent run they stay attached for the remaining items.
	/// </summary>
	private void receiptVerificationSuccess(PurchaseEvent purchaseEvent, ICallable successCallback)
	{
		if (!isRestoreInProgress && !isSilentVerificationInProgress)
		{
			this.removeReceiptVerificationListeners();
		}
		if (successCallback != null)
		{
			successCallback.Call(new object[] { purchaseEvent });
		}
		if (!isRestoreInProgress && !isSilentVerificationInProgress)
		{
			App.Instance().hideServerWaitIndicator();
		}
	}

	/// <summary>
	/// A silent failure only removes the item from the queue and shows no popup.
	/// </summary>
	private void receiptVerificationFailure(PurchaseEvent purchaseEvent, ICallable successCallback, string error, bool isKnownError)
	{
		if (isSilentVerificationInProgress)
		{
			this.silentVerRemoveHandlers(purchaseEvent.PurchasedItem.Id);
			return;
		}
		/*
		 * Remove receipt verification listner.
		 * If not removed, verification listners might be call more than once in following case:
		 * If 2 purchase completed successfully (means 2 receipt verification called).
		 * Then for first verification assume that there was an error in request and user click retry button.
		 * Retry button will invoke another receipt verification and another listener will be added,
		 * hence wen second receip verfication success, 2 success listener will be executed.
		 * (which in turn will execute 2 iap complete listener).
		*/

		if (!isRestoreInProgress)
		{
			this.removeReceiptVerificationListeners();
		}

		App.Instance().hideServerWaitIndicator();

		// A known error is shown through its localized string. An unknown error, or a lookup that
		// comes back empty, falls back to the generic message.
		string description = null;
		if (isKnownError)
		{
			description = StringsStore.Get(error);
		}
		if (string.IsNullOrEmpty(description))
		{
			description = StringsStore.Get("receiptVerificationUnknownError");
		}

		showRetryPopup(description, purchaseEvent, successCallback);
	}

	private void removeReceiptVerificationListeners()
	{
		storeManager.iapVerificationService.onVerificationSuccess.remove(this.receiptVerificationSuccess);
		storeManager.iapVerificationService.onVerificationFailed.remove(this.receiptVerificationFailure);
	}

	/// <summary>
	/// Only one retry popup exists at a time, so failures that arrive while it is open are not
	/// shown. Retry verifies the same event with the same callback again. Cancel during a restore
	/// ends the restore with false.
	/// </summary>
	private void showRetryPopup(string message, PurchaseEvent purchaseEvent, ICallable successCallback)
	{
		if (retryPopup == null)
		{
			retryPopup = OkContinue.create(true);
			retryPopup.ok.addOnce(delegate() {
				verifyReceiptWithGarteNo(purchaseEvent, successCallback);
				retryPopup = null;
			});
			retryPopup.cancel.addOnce(delegate() {
				if (isRestoreInProgress)
				{
					this.onTransactionsRestored(false);
				}
				retryPopup = null;
			});
			retryPopup.show(string.Empty, message, StringsStore.Get("receiptVerificationRetry"), StringsStore.Get("receiptVerificationCancel"));
		}
	}

	/// <summary>
	/// OK destroys the popup and clears the field, so a later call can create a new one.
	/// </summary>
	private void showRestorePrompt()
	{
		if (restorePopup == null)
		{
			restorePopup = MessagePopup.create(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
			restorePopup.ok.addOnce(delegate() {
				GameObject.Destroy(restorePopup.gameObject);
				restorePopup = null;
			});
		}
	}

	/// <summary>
	/// Saves the "Paid" segment once, at the first entry whose productId is a valid IAP id. A null
	/// segment, or one with no valid id, writes nothing.
	/// </summary>
	public virtual void saveUserSegment(JSONArray segment)
	{
		if (segment == null)
		{
			return;
		}

		foreach (JSONClass iaps in segment)
		{
			if (AppConfig.isValidIAPId((string)iaps["productId"]))
			{
				storage.saveUserSegment("Paid");
				break;
			}
		}
	}

	public virtual string userSegment
	{
		get
		{
			return (string)storage.userSegment;
		}

	}

	/// <summary>
	/// Adapts an Action&lt;PurchaseEvent&gt; to ICallable. receiptVerificationSuccess invokes it
	/// through Call with the event as the first argument, and it always returns null.
	/// </summary>
	private sealed class PurchaseEventCallback : ICallable
	{
		private readonly Action<PurchaseEvent> callback;

		public PurchaseEventCallback(Action<PurchaseEvent> callback)
		{
			this.callback = callback;
		}

		public object Call(object[] args)
		{
			callback((PurchaseEvent)args[0]);
			return null;
		}
	}
}
