using System;

/// <summary>
/// The player's trophies are their tournament results: fetching them brings the results from the
/// server, at most once a day unless forced (the setting trophiesFetchTimeStamp).
/// </summary>
[Serializable]
public class TrophyService
{
	private const uint fetchPeriodSeconds = 86400u;

	private SettingsStore settingsStore;
	private AccountStore accountStore;

	public TrophyService(SettingsStore settingsStore, AccountStore accountStore)
	{
		this.settingsStore = settingsStore;
		this.accountStore = accountStore;
	}

	public virtual void fetchTrophies(bool force)
	{
		if (accountStore.isLoggedIn() == null)
			return;
		if (!force && !timestamp.secondsPassedSince(fetchPeriodSeconds, (uint)settingsStore.retrieve("trophiesFetchTimeStamp")))
			return;
		settingsStore.store("trophiesFetchTimeStamp", timestamp.now());
		App.Instance().storeManager.tourService.fetchTournamentResults();
	}
}
