/*
 * Wraps one server call. syncToken reads the stored tournament tokens from the encrypted purchase
 * store and passes them to Server.savePlayerTokens along with three signals. Every outcome
 * dispatches onTokenSynced, with true only when the server reports success. Only in that case is
 * TokenSyncRequired reset to 0, which is the value isSyncRequired checks.
 */
using System;
using UnityEngine;

/// <summary>
/// Sends the player's tournament tokens to the server; the sync flag is cleared once the server
/// has them.
/// </summary>
[Serializable]
public class TokenService
{
	private SettingsStore settingsStore;
	private PurchaseStoreEncryptedDb purchaseStore;
	internal readonly Signal1 _tokenSynced = new Signal1(typeof(bool));

	public TokenService(SettingsStore settingsStore, PurchaseStoreEncryptedDb purchaseStore)
	{
		this.settingsStore = settingsStore;
		this.purchaseStore = purchaseStore;
	}

	public virtual Signal1 onTokenSynced
	{
		get { return _tokenSynced; }
	}

	public virtual bool isSyncRequired
	{
		get { return settingsStore.retrieve("TokenSyncRequired") == 1; }
	}

	public virtual void syncToken()
	{
		// New signals are made on each call, so listeners from an earlier sync never fire for this
		// one. failure and stfailure differ only in the text they log.
		Signal1 success = new Signal1(typeof(bool));
		Signal1 failure = new Signal1(typeof(string));
		Signal1 stfailure = new Signal1(typeof(string));
		success.add(new Action<bool>(delegate(bool status)
		{
			if (status)
				settingsStore.store("TokenSyncRequired", 0);
			onTokenSynced.dispatch(status);
		}));
		failure.add(new Action<string>(delegate(string error)
		{
			Debug.Log("TokenService.syncToken failed: " + error);
			onTokenSynced.dispatch(false);
		}));
		stfailure.add(new Action<string>(delegate(string error)
		{
			Debug.Log("TokenService.syncToken refused: " + error);
			onTokenSynced.dispatch(false);
		}));
		Server.savePlayerTokens(purchaseStore.retrieveSetting("TokensForTournament"), success, failure, stfailure);
	}
}
