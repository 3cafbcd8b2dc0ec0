using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the server what was changed while it could not be reached: wild cards, tokens, energy
/// drinks, the build version, the coach, the avatar, the display name, the push registration and
/// the results not yet synced. allDataSynced reports, once every counted sync has answered,
/// whether all of them went through (false at once while offline; asked before the first net
/// check has answered, it waits for that answer).
/// </summary>
[Serializable]
public class OfflineSyncService
{
	private App app;

	internal readonly Signal1 _allDataSynced = new Signal1(typeof(bool));

	/// <summary>The syncs under way, each with the handler waiting on its signal.</summary>
	private List<KeyValuePair<Signal1, Delegate>> waiting = new List<KeyValuePair<Signal1, Delegate>>();

	/// <summary>Whether a syncAllData is waiting for its syncs.</summary>
	private bool syncingAll;

	public OfflineSyncService(App app)
	{
		this.app = app;
	}

	public virtual Signal1 allDataSynced
	{
		get { return _allDataSynced; }
	}

	public virtual void init(App app)
	{
		this.app = app;
	}

	public virtual void syncAllData()
	{
		// A sync under way reports for this call too.
		if (syncingAll)
			return;
		StoreManager storeManager = app.storeManager;
		PlayerAccount account = storeManager.accountStore.isLoggedIn();
		if (account == null || string.IsNullOrEmpty(account.playerId))
		{
			allDataSynced.dispatch(true);
			return;
		}
		if (!NetAvailabiltyService.isInitialized())
		{
			// Asked at the start, before the first net check has answered: syncs once it has.
			Action<bool> checkedNet = null;
			checkedNet = delegate(bool available)
			{
				NetAvailabiltyService.netAvailable.remove(checkedNet);
				waiting.RemoveAll(w => w.Value == (Delegate)checkedNet);
				syncingAll = false;
				syncAllData();
			};
			waiting.Add(new KeyValuePair<Signal1, Delegate>(NetAvailabiltyService.netAvailable, checkedNet));
			NetAvailabiltyService.netAvailable.add(checkedNet);
			syncingAll = true;
			return;
		}
		if (!NetAvailabiltyService.isAvailable())
		{
			allDataSynced.dispatch(false);
			return;
		}
		List<KeyValuePair<Signal1, Action>> syncs = new List<KeyValuePair<Signal1, Action>>();
		if (storeManager.wildCardService.isSyncRequired)
			syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.wildCardService.onWildCardSynced, storeManager.wildCardService.SyncWildCard));
		if (storeManager.tokenService.isSyncRequired)
			syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.tokenService.onTokenSynced, storeManager.tokenService.syncToken));
		if (storeManager.energyManagerService.isSyncRequired)
			syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.energyManagerService.onEnergyDrinkSynced, storeManager.energyManagerService.syncEnergyDrinks));
		if (storeManager.buildVersionService.isSyncRequired)
			syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.buildVersionService.onBuildVersionSynced, storeManager.buildVersionService.updateBuildVersion));
		if (storeManager.coachService.isSyncRequired)
			syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.coachService.onPlayerCoachSynced, storeManager.coachService.syncPlayerCoach));
		sendUncounted(storeManager, account);
		syncingAll = true;
		run(syncs, delegate(bool succeeded)
		{
			syncingAll = false;
			allDataSynced.dispatch(succeeded);
		});
	}

	/// <summary>Syncs that report to nobody (avatar, name, training and tour results, push
	/// registration): each stays marked until it goes through.</summary>
	private void sendUncounted(StoreManager storeManager, PlayerAccount account)
	{
		STAvatar avatar = storeManager.accountStore.retrievePlayerAvatar();
		if (avatar != null && avatar.syncRequired)
			storeManager.avatarService.postAvatar(avatar);
		if (account.displayNameSyncRequired)
			storeManager.avatarService.postFirstAndLastName(account.firstName, account.lastName);
		foreach (BestResultPractice practice in storeManager.progressStore.retrieveAllPractice().Values)
		{
			if (!practice.syncRequired || !practice.complete)
				continue;
			TrainingResult result = new TrainingResult();
			result.matchId = practice.matchId;
			result.playerId = account.playerId;
			result.result = "complete";
			result.playerScore = practice.playerScore;
			result.opponentScore = practice.opponentScore;
			storeManager.trainingService.postUnSyncedTrainingResults(result);
		}
		List<TournamentResult> tourResults = storeManager.progressStore.getPlayerCurrentTourStats();
		if (tourResults != null)
			foreach (TournamentResult result in tourResults)
				if (result.syncRequired)
					storeManager.tourService.submitResult(result);
		if (storeManager.settingsStore.retrieve("pushNotificationSyncRequired") == 1 && !string.IsNullOrEmpty(storeManager.pushNotificationManager.token))
		{
			string playerId = storeManager.settingsStore.retrieve("pushNotificationStatus") == 0 ? string.Empty : account.playerId;
			PushNotificationService.registerUser(playerId, storeManager.pushNotificationManager.token, storeManager.stringsStore.getDeviceLanguage());
		}
	}

	/// <summary>Sends the wild cards and tokens the player was compensated for.</summary>
	public virtual void syncWildCardAndTokenCount()
	{
		StoreManager storeManager = app.storeManager;
		List<KeyValuePair<Signal1, Action>> syncs = new List<KeyValuePair<Signal1, Action>>();
		syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.wildCardService.onWildCardSynced, storeManager.wildCardService.SyncWildCard));
		syncs.Add(new KeyValuePair<Signal1, Action>(storeManager.tokenService.onTokenSynced, storeManager.tokenService.syncToken));
		run(syncs, delegate(bool succeeded)
		{
			if (succeeded)
				app.storeManager.settingsStore.store("tokensAndWildCardCompensated", 1);
		});
	}

	/// <summary>Starts each sync after listening to its signal; done gets whether all succeeded.</summary>
	private void run(List<KeyValuePair<Signal1, Action>> syncs, Action<bool> done)
	{
		if (syncs.Count == 0)
		{
			done(true);
			return;
		}
		int pending = syncs.Count;
		bool allSucceeded = true;
		foreach (KeyValuePair<Signal1, Action> sync in syncs)
		{
			Signal1 signal = sync.Key;
			Action<bool> handler = null;
			handler = delegate(bool succeeded)
			{
				signal.remove(handler);
				waiting.RemoveAll(w => w.Key == signal && w.Value == (Delegate)handler);
				allSucceeded = allSucceeded && succeeded;
				if (--pending == 0)
					done(allSucceeded);
			};
			waiting.Add(new KeyValuePair<Signal1, Delegate>(signal, handler));
			signal.add(handler);
		}
		foreach (KeyValuePair<Signal1, Action> sync in syncs)
			sync.Value();
	}

	/// <summary>Stops waiting for the syncs under way.</summary>
	public virtual void dispose()
	{
		foreach (KeyValuePair<Signal1, Delegate> w in waiting)
			w.Key.remove(w.Value);
		waiting.Clear();
		syncingAll = false;
	}
}
