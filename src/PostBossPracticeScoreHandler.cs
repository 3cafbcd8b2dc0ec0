using System;

/// <summary>
/// Records a boss match as a practice drill. A first win over a boss also marks the training
/// progress popups up to its level as shown, as a win fetched from the server does.
/// </summary>
[Serializable]
public class PostBossPracticeScoreHandler : PostPracticeScoreHandler
{
	public PostBossPracticeScoreHandler(StoreManager storeManager, FinishTraining finish) : base(storeManager, finish)
	{
	}

	public override void handleScore(MatchConfig config, Participants participants)
	{
		base.handleScore(config, participants);
		if (!finish.won || finish.forfeit || config.isReplay)
			return;
		SettingsStore settingsStore = storeManager.settingsStore;
		int popups = GameModes.isNovice(config.id) ? 1 : GameModes.isIntermediate(config.id) ? 2 : GameModes.isAdvance(config.id) ? 3 : 0;
		for (int i = 1; i <= popups; i++)
			settingsStore.store("trainingProgress" + i + "Shown", 1);
	}
}
