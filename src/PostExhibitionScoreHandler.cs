using System;

/// <summary>
/// Records an exhibition match: counts it and marks it as the last played, so the next one is
/// offered.
/// </summary>
[Serializable]
public class PostExhibitionScoreHandler : PostMatchScoreHandler
{
	public PostExhibitionScoreHandler(StoreManager storeManager, FinishExhibition finish) : base(storeManager, finish)
	{
	}

	public override void handleScore(MatchConfig config, Participants participants)
	{
		SettingsStore settingsStore = storeManager.settingsStore;
		settingsStore.store("exhibitionMatchCount", settingsStore.retrieve("exhibitionMatchCount") + 1);
		settingsStore.storeString("exhibitionEvent", config.id);
		GAManager.logExhibitionProgress(config.id, config.gameType, resultState);
	}
}
