/*
 * Keeps the player's coach tier in step between the local stores and the server, and decides when
 * the next tier can be offered. A successful purchase restore marks a sync as required and calls
 * updatePlayerCoach, which moves the account to the next available tier and pushes it with
 * syncPlayerCoach. syncPlayerCoach's one-shot listeners clear the required flag on success and
 * report the outcome through onPlayerCoachSynced. Upgrades beyond Semi-pro wait on a countdown in
 * the settings store, which decrementTourWaitForNextAvailableCoach lowers and updatePlayerCoach
 * resets from config. An empty account coach is read as Standard throughout.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class CoachService
{
	private AccountStore accountStore;
	private ConfigStore configStore;
	private SettingsStore settingsStore;
	/// <summary>
	/// Dispatched with true after the server accepts the tier, and with false after either failure
	/// signal fires.
	/// </summary>
	internal readonly Signal1 _playerCoachSynced;
	private Signal1 coachUpdatedSuccessHandler;
	private Signal1 coachUpdatedFailureHandler;
	private Signal1 coachUpdatedStFailureHandler;
	public virtual Signal1 onPlayerCoachSynced
	{
		get
		{
			return _playerCoachSynced;
		}
	}
	public virtual bool isSyncRequired
	{
		get
		{
			// The flag is stored as a number, so any stored value other than 1 reads as false.
			return 1 == this.settingsStore.retrieve("isCoachSyncRequired");
		}
	}
	public virtual void setSyncRequired(bool status)
	{
		this.settingsStore.store("isCoachSyncRequired", status ? 1 : 0);
	}
	public CoachService(StoreManager store)
	{
		coachUpdatedSuccessHandler = new Signal1(typeof(bool));
		coachUpdatedFailureHandler = new Signal1(typeof(object));
		coachUpdatedStFailureHandler = new Signal1(typeof(object));
		_playerCoachSynced = new Signal1(typeof(bool));
		this.accountStore = store.accountStore;
		this.configStore = store.configStore;
		this.settingsStore = store.settingsStore;
		// The service stays subscribed to purchase restores for its whole lifetime; nothing in
		// this class removes this listener.
		store.purchaseStore.onPurchasesRestored.add(onPurchasesRestoredCallBack);
	}

	private void onPurchasesRestoredCallBack(bool success)
	{
		if (!success)
		{
			return;
		}
		UnityEngine.Debug.Log("Restoring purchases completed. Will try to update coaches.");
		// The flag is raised before the upgrade, so it stays set if no upgrade is available or the
		// server call fails; only onCoachUpdatedSuccess clears it.
		setSyncRequired(true);
		updatePlayerCoach();
	}

	public virtual void syncPlayerCoach()
	{
		// Listeners are attached on each call and detached by whichever handler runs first, so
		// each server response is handled once.
		this.addPlayerCoachSyncListeners();
		string coachTier = getCurrentCoach().tier;
		Server.updatePlayerCoach(coachTier, coachUpdatedSuccessHandler, coachUpdatedFailureHandler, coachUpdatedStFailureHandler);
	}

	public virtual void updatePlayerCoach()
	{
		Coach coach = this.checkNextAvailableCoachToPurchase();
		if (coach != null)
		{
			this.accountStore.updatePlayerCoach(coach.tier);
			this.syncPlayerCoach();
			// Restarting the countdown after an upgrade makes the following tier wait again before
			// checkNextAvailableCoachToPurchase offers it.
			this.settingsStore.store("coachAvailableEmailWait", this.configStore.retrieve("coachAvailableEmailWait"));
		}
	}

	public virtual Coach getCurrentCoach()
	{
		string coachTier = string.IsNullOrEmpty(this.accountStore.playerAccount.coach) ? "Standard" : this.accountStore.playerAccount.coach;
		return this.configStore.retrieveCoachByTier(coachTier);
	}

	private void addPlayerCoachSyncListeners()
	{
		// Both failure signals share one handler, so a transport error and a server-reported error
		// look the same to callers.
		coachUpdatedSuccessHandler.add(onCoachUpdatedSuccess);
		coachUpdatedFailureHandler.add(onCoachUpdatedFailed);
		coachUpdatedStFailureHandler.add(onCoachUpdatedFailed);
	}

	private void removePlayerCoachSyncListeners()
	{
		coachUpdatedSuccessHandler.remove(onCoachUpdatedSuccess);
		coachUpdatedFailureHandler.remove(onCoachUpdatedFailed);
		coachUpdatedStFailureHandler.remove(onCoachUpdatedFailed);
	}

	private void onCoachUpdatedSuccess(bool status)
	{
		this.removePlayerCoachSyncListeners();
		this.settingsStore.store("isCoachSyncRequired", 0);
		this.onPlayerCoachSynced.dispatch(true);
	}

	private void onCoachUpdatedFailed(object data)
	{
		this.removePlayerCoachSyncListeners();
		this.onPlayerCoachSynced.dispatch(false);
	}

	/// <summary>
	/// Standard moves to Semi-pro at once, while Semi-pro and Pro move on only when the stored
	/// countdown is zero or below; Expert and any unrecognised tier yield null. For example, a Pro
	/// player with a countdown of 2 gets null until two tours have been counted down.
	/// </summary>
	public virtual Coach checkNextAvailableCoachToPurchase()
	{
		string currentCoachTier = string.IsNullOrEmpty(this.accountStore.playerAccount.coach) ? "Standard" : this.accountStore.playerAccount.coach;
		Coach coachToPurchase = null;
		double timeToWaitForCoachUpgrade = this.settingsStore.retrieve("coachAvailableEmailWait");
		switch (currentCoachTier)
		{
		case "Standard":
			coachToPurchase = this.configStore.retrieveCoachByTier("Semi-pro");
			break;
		case "Semi-pro":
			if (timeToWaitForCoachUpgrade <= 0)
			{
				coachToPurchase = this.configStore.retrieveCoachByTier("Pro");
			}
			break;
		case "Pro":
			if (timeToWaitForCoachUpgrade <= 0)
			{
				coachToPurchase = this.configStore.retrieveCoachByTier("Expert");
			}
			break;
		case "Expert":
			break;
		}
		return coachToPurchase;
	}

	public virtual void decrementTourWaitForNextAvailableCoach()
	{
		// Standard counts down its own first-coach setting, while Semi-pro and Pro share the
		// general one; Expert has nothing to wait for.
		string playerCoachTier = string.IsNullOrEmpty(this.accountStore.playerAccount.coach) ? "Standard" : this.accountStore.playerAccount.coach;
		double val = 0;
		switch (playerCoachTier)
		{
		case "Standard":
			val = this.settingsStore.retrieve("firstCoachAvailableEmailWait");
			if (val <= 0)
			{
				break;
			}
			this.settingsStore.store("firstCoachAvailableEmailWait", val -= 1);
			// The message is queued only on the step that reaches zero: a stored 1 becomes 0 and
			// triggers it, and later calls stop at the val <= 0 check.
			if (val == 0)
			{
				App.Instance().storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.NewCoachAvailableSemipro));
			}
			break;
		case "Expert":
			break;
		default:
		{
			val = this.settingsStore.retrieve("coachAvailableEmailWait");
			if (val <= 0)
			{
				break;
			}
			this.settingsStore.store("coachAvailableEmailWait", val -= 1);
			if (val == 0)
			{
				// Semi-pro announces Pro; any other tier reaching this branch announces Expert.
				CoachMessages coachMessageId = ((!(playerCoachTier == "Semi-pro")) ? CoachMessages.NewCoachAvailableExpert : CoachMessages.NewCoachAvailablePro);
				App.Instance().storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(coachMessageId));
			}
			break;
		}
		}
	}

	public virtual double getEnergyReductionRateForCurrentCoach()
	{
		string coachTier = string.IsNullOrEmpty(this.accountStore.playerAccount.coach) ? "Standard" : this.accountStore.playerAccount.coach;
		Coach coach = this.configStore.retrieveCoachByTier(coachTier);
		// A tier with no config entry reduces energy by 0.
		return (coach == null) ? 0 : coach.endTourEnergyReductionRate;
	}
}
