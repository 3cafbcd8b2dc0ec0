/*
 * Sends a store purchase receipt to the game server for validation and reports the outcome through
 * two signals. verifyReceipt refuses a product id that is already being checked, an empty receipt
 * and any platform other than ios or android, dispatching nothing in those cases. Otherwise it
 * registers three request handlers and then sends the request. Each handler detaches the request
 * listeners and releases the product id before dispatching, so the same product can be verified
 * again afterwards.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using SimpleJSON;
using Unibill;
using UnityEngine;
using ICallable = Boo.Lang.ICallable;

[Serializable]
public class IAPVerificationService
{
	internal readonly Signal4 _verificationFailureSignal;

	internal readonly Signal2 _verficationSuccessSignal;

	/// <summary>
	/// Product ids with a request in flight. An id is added just before the server call and removed
	/// in whichever handler responds.
	/// </summary>
	private List<string> productIdBeingVerified;

	public virtual Signal4 onVerificationFailed
	{
		get
		{
			return _verificationFailureSignal;
		}
	}

	public virtual Signal2 onVerificationSuccess
	{
		get
		{
			return _verficationSuccessSignal;
		}
	}

	public IAPVerificationService()
	{
		// Failure carries the purchase, the caller's callback, a message, and a flag that is true
		// only for the stFailure path.
		_verificationFailureSignal = new Signal4(typeof(PurchaseEvent), typeof(ICallable), typeof(string), typeof(bool));
		_verficationSuccessSignal = new Signal2(typeof(PurchaseEvent), typeof(ICallable));
		productIdBeingVerified = new List<string>();
	}

	public virtual void verifyReceipt(string userId, PurchaseEvent purchaseEvent, ICallable successCallback)
	{
		string receipt = purchaseEvent.Receipt;
		string id = purchaseEvent.PurchasedItem.Id;
		// The duplicate check comes first, so a second call for the same product is dropped even
		// if its receipt differs.
		if (productIdBeingVerified.Contains(id))
		{
			Debug.LogWarning(string.Format("IAP. Server validation could not be done. Product already being verified. Platform: {0} - userId: {1} - productId: {2}", AppConfig.platform, userId, id));
			return;
		}
		if (string.IsNullOrEmpty(receipt))
		{
			Debug.LogWarning(string.Format("IAP. Server validation could not be done. Invalid receipt. Platform: {0} - userId: {1} - productId: {2}", AppConfig.platform, userId, id));
			return;
		}
		string text = null;
		bool flag = false;
		// The store name and the boolean sent to the server depend on the platform: true for
		// apple, false for google.
		if (AppConfig.platform == "ios")
		{
			text = "apple";
			flag = true;
		}
		else if (AppConfig.platform == "android")
		{
			text = "google";
			flag = false;
		}
		else
		{
			Debug.LogWarning(string.Format("IAP. Server validation could not be done. Invalid platform: {0} - userId: {1} - productId: {2}", AppConfig.platform, userId, id));
			return;
		}
		string receiptSignature = string.Empty;
		string receiptData = receipt;
		// The receipt is parsed as JSON, and its "json" and "signature" fields are sent as
		// separate values.
		JSONNode jSONNode = JSON.Parse(receipt);
		receiptData = jSONNode["json"];
		receiptSignature = jSONNode["signature"];
		JsonRequest verificationRequest = new JsonRequest();
		verificationRequest.success.add(delegate(object obj)
		{
			verificationSuccess(obj, purchaseEvent, successCallback, verificationRequest);
		});
		verificationRequest.failure.add(delegate(string error)
		{
			verificationError(error, purchaseEvent, successCallback, verificationRequest);
		});
		verificationRequest.stFailure.add(delegate(string error)
		{
			verificationFailure(error, purchaseEvent, successCallback, verificationRequest);
		});
		productIdBeingVerified.Add(id);
		Debug.Log(string.Format("IAP. Starting server validation. userId: {0} - productId: {1}", userId, id));
		GAManager.logPurchaseValidation("Start");
		Server.validatePurchase(receiptData, text, receiptSignature, userId, id, flag, verificationRequest);
	}

	private void verificationSuccess(object obj, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest)
	{
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);
		// The server reply is unboxed to a boolean. On false, the reply's text is passed as the
		// failure message with the flag false.
		bool flag = RuntimeServices.UnboxBoolean(obj);
		Debug.Log(string.Format("IAP. Server validation callback returned. PurchasedItem.Id: {0} - TransactionId: {1} - success: {2}", purchaseEvent.PurchasedItem.Id, purchaseEvent.TransactionId, flag));
		if (flag)
		{
			GAManager.logPurchaseValidation("Success");
			onVerificationSuccess.dispatch(purchaseEvent, successCallback);
		}
		else
		{
			GAManager.logPurchaseValidation("Failed");
			onVerificationFailed.dispatch(purchaseEvent, successCallback, obj.ToString(), false);
		}
	}

	private void verificationError(string error, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest)
	{
		Debug.Log(string.Format("IAP. Server validation callback returned verificationError. PurchasedItem.Id: {0} - TransactionId: {1} - error: {2}", purchaseEvent.PurchasedItem.Id, purchaseEvent.TransactionId, error));
		GAManager.logPurchaseValidation("Error");
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);
		onVerificationFailed.dispatch(purchaseEvent, successCallback, error, false);
	}

	private void verificationFailure(string error, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest)
	{
		Debug.Log(string.Format("IAP. Server validation callback returned verificationFailure. PurchasedItem.Id: {0} - TransactionId: {1} - error: {2}", purchaseEvent.PurchasedItem.Id, purchaseEvent.TransactionId, error));
		GAManager.logPurchaseValidation("Failure");
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);
		// Only this path sets the failure flag to true, which lets listeners tell an stFailure
		// apart from an ordinary error.
		onVerificationFailed.dispatch(purchaseEvent, successCallback, error, true);
	}
}
