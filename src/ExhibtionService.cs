using System;
using System.Collections.Generic;

/// <summary>
/// The exhibition match offered to the player: the one after the last played (the setting
/// Id.lastPlayedExhibitionEvent) among those of the player's gender, going round to the first.
/// </summary>
[Serializable]
public class ExhibtionService
{
	private AccountStore accountStore;
	private SettingsStore settingsStore;
	private ExhibitionMatchStore exhibitionMatchStore;
	private ProgressStore progressStore;
	private AchievementService achievementService;

	public ExhibtionService(AccountStore accountStore, SettingsStore settingsStore, ExhibitionMatchStore exhibitionMatchStore, ProgressStore progressStore, AchievementService achievementService)
	{
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;
		this.exhibitionMatchStore = exhibitionMatchStore;
		this.progressStore = progressStore;
		this.achievementService = achievementService;
	}

	/// <summary>Null when there are no exhibition matches; starts a due download of the list.</summary>
	public virtual ExhibitionMatch retrieveUserExhibitionMatch()
	{
		exhibitionMatchStore.downloadExhibitionMatchesIfDue();
		List<ExhibitionMatch> matches = exhibitionMatchStore.retrieveExhibitionMatches();
		if (matches.Count == 0)
			return null;
		string lastPlayed = settingsStore.retrieveString("exhibitionEvent");
		int index = matches.FindIndex(match => match.matchId == lastPlayed);
		return matches[(index + 1) % matches.Count];
	}

	public virtual void dispose()
	{
	}
}
