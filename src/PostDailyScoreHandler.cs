using System;

/// <summary>
/// Records a daily challenge: counts the match and submits the result (kept locally until the
/// server has it).
/// </summary>
[Serializable]
public class PostDailyScoreHandler : PostMatchScoreHandler
{
	public PostDailyScoreHandler(StoreManager storeManager, FinishDaily finish) : base(storeManager, finish)
	{
	}

	public override void handleScore(MatchConfig config, Participants participants)
	{
		SettingsStore settingsStore = storeManager.settingsStore;
		settingsStore.store("dailyChallengeMatchCount", settingsStore.retrieve("dailyChallengeMatchCount") + 1);
		LiveEventResult result = new LiveEventResult();
		result.matchId = config.id;
		result.eventType = "daily";
		result.isForfeited = finish.forfeit;
		result.won = finish.won && !finish.forfeit;
		result.playerScore = matchScore(participants.player1, config);
		result.opponentScore = matchScore(participants.player2, config);
		GAManager.logDailyProgress(config.id, config.gameType, resultState);
		storeManager.dailyService.submitResult(result);
	}
}
