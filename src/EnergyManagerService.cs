using System;
using UnityEngine;

/// <summary>
/// The player's energy (0 to 100, full until first spent) and energy drinks. Energy comes back by
/// the configured energyRegenerateFactor every energyRegenerateWaitTime seconds, counted from
/// lastEnergyRegenerateTimeStamp; a drink fills it at once. The drink count is kept in the
/// encrypted purchase store under Id.energyDrinkKey and sent to the server after each change.
/// Each tour match spends energyDepleteFactor.
/// </summary>
[Serializable]
public class EnergyManagerService
{
	public const double fullEnergy = 100;

	private SettingsStore settingsStore;
	private AccountStore accountStore;
	private ConfigStore configStore;

	/// <summary>Dispatched when regeneration has added energy.</summary>
	public Signal0 userEnergyRegenerated = new Signal0();

	internal readonly Signal1 _energyDrinkSynced = new Signal1(typeof(bool));

	public EnergyManagerService(SettingsStore settingsStore, AccountStore accountStore, ConfigStore configStore)
	{
		this.settingsStore = settingsStore;
		this.accountStore = accountStore;
		this.configStore = configStore;
	}

	/// <summary>Whether the server took the drink count.</summary>
	public virtual Signal1 onEnergyDrinkSynced
	{
		get { return _energyDrinkSynced; }
	}

	private PurchaseStoreEncryptedDb drinksStore
	{
		get { return (PurchaseStoreEncryptedDb)App.Instance().storeManager.purchaseStore.getPurchaseStore(); }
	}

	public virtual double getEnergyRegenerateFactor()
	{
		return configStore.retrieve("energyRegenerateFactor");
	}

	/// <summary>Seconds between two regenerations.</summary>
	public virtual double getEnergyRegenerationTime()
	{
		return configStore.retrieve("energyRegenerateWaitTime");
	}

	public virtual double getCurrentUserEnergy()
	{
		return settingsStore.Contains("userEnergy") ? settingsStore.retrieve("userEnergy") : fullEnergy;
	}

	/// <summary>Adds the regenerations due since the last one.</summary>
	public virtual void updateUserEnergyStats()
	{
		uint now = timestamp.now();
		double energy = getCurrentUserEnergy();
		double waitTime = getEnergyRegenerationTime();
		double factor = getEnergyRegenerateFactor();
		double last = settingsStore.retrieve("lastEnergyRegenerateTimeStamp");
		// While full (or without regeneration) the clock restarts, so it counts from the spend.
		if (energy >= fullEnergy || waitTime <= 0 || factor <= 0 || last <= 0)
		{
			settingsStore.store("lastEnergyRegenerateTimeStamp", now);
			return;
		}
		int regenerations = (int)((now - last) / waitTime);
		if (regenerations <= 0)
			return;
		settingsStore.store("userEnergy", Math.Min(fullEnergy, energy + regenerations * factor));
		settingsStore.store("lastEnergyRegenerateTimeStamp", last + regenerations * waitTime);
		userEnergyRegenerated.dispatch();
	}

	/// <summary>Seconds until the next regeneration; 0 when full.</summary>
	public virtual uint getNextEnergyRegenerateRemainingTime()
	{
		if (getCurrentUserEnergy() >= fullEnergy)
			return 0u;
		double remaining = settingsStore.retrieve("lastEnergyRegenerateTimeStamp") + getEnergyRegenerationTime() - timestamp.now();
		return remaining > 0 ? (uint)remaining : 0u;
	}

	/// <summary>Keeps the time left to the next regeneration as the player enters a tour.</summary>
	public virtual void PauseEnergyRegenerationBeforeEnteringTour()
	{
		updateUserEnergyStats();
		settingsStore.store("energyRegenerateRemainingTimeBeforeEnteringTour", getNextEnergyRegenerateRemainingTime());
	}

	/// <summary>A tour match spends energyDepleteFactor; regeneration goes on from the time that was
	/// left to it as the match began.</summary>
	public virtual void depleteEnergyAfterTourMatch()
	{
		double remaining = settingsStore.retrieve("energyRegenerateRemainingTimeBeforeEnteringTour");
		settingsStore.store("userEnergy", Math.Max(0, getCurrentUserEnergy() - configStore.retrieve("energyDepleteFactor")));
		settingsStore.store("lastEnergyRegenerateTimeStamp", timestamp.now() - (remaining > 0 ? getEnergyRegenerationTime() - remaining : 0));
	}

	/// <summary>Gives energy at once, up to full.</summary>
	public virtual void addEnergy(double energy)
	{
		updateUserEnergyStats();
		settingsStore.store("userEnergy", Math.Min(fullEnergy, getCurrentUserEnergy() + energy));
		userEnergyRegenerated.dispatch();
	}

	public virtual int getCurrentUserEnergyDrinkCount()
	{
		return (int)drinksStore.retrieveSetting("energyDrinkKey");
	}

	public virtual void AwardEnergyDrinks(int count)
	{
		drinksStore.storeSetting("energyDrinkKey", getCurrentUserEnergyDrinkCount() + count);
		syncEnergyDrinks();
	}

	/// <summary>A drink fills the energy; none is used while it is full.</summary>
	public virtual ConsumeEnergyDrinkStatus ConsumeEnergyDrink()
	{
		updateUserEnergyStats();
		int drinks = getCurrentUserEnergyDrinkCount();
		if (drinks <= 0)
			return ConsumeEnergyDrinkStatus.NoDrinks;
		if (getCurrentUserEnergy() >= fullEnergy)
			return ConsumeEnergyDrinkStatus.EnergyFull;
		drinksStore.storeSetting("energyDrinkKey", drinks - 1);
		settingsStore.store("userEnergy", fullEnergy);
		settingsStore.store("lastEnergyRegenerateTimeStamp", timestamp.now());
		userEnergyRegenerated.dispatch();
		syncEnergyDrinks();
		return ConsumeEnergyDrinkStatus.Success;
	}

	public virtual bool isSyncRequired
	{
		get { return settingsStore.retrieve("isEnergyDrinksSyncRequired") == 1; }
	}

	/// <summary>Sends the drink count to the server; offline, it stays marked for a later sync.</summary>
	public virtual void syncEnergyDrinks()
	{
		settingsStore.store("isEnergyDrinksSyncRequired", 1);
		if (accountStore.isLoggedIn() == null || !NetAvailabiltyService.isAvailable())
		{
			onEnergyDrinkSynced.dispatch(false);
			return;
		}
		Signal1 success = new Signal1(typeof(bool));
		Signal1 failure = new Signal1(typeof(string));
		Signal1 stfailure = new Signal1(typeof(string));
		success.add(new Action<bool>(delegate(bool saved)
		{
			if (saved)
				settingsStore.store("isEnergyDrinksSyncRequired", 0);
			onEnergyDrinkSynced.dispatch(saved);
		}));
		failure.add(new Action<string>(delegate(string error)
		{
			onEnergyDrinkSynced.dispatch(false);
		}));
		stfailure.add(new Action<string>(delegate(string error)
		{
			onEnergyDrinkSynced.dispatch(false);
		}));
		Server.saveEnergyDrinks(getCurrentUserEnergyDrinkCount(), success, failure, stfailure);
	}
}
