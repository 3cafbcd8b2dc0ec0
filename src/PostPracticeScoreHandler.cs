using System;

/// <summary>
/// Records a practice drill: one more attempt, and on a win the level is complete with its stars;
/// a better result replaces the stored best and is sent to the server.
/// </summary>
[Serializable]
public class PostPracticeScoreHandler : PostMatchScoreHandler
{
	public PostPracticeScoreHandler(StoreManager storeManager, FinishTraining finish) : base(storeManager, finish)
	{
	}

	public override void handleScore(MatchConfig config, Participants participants)
	{
		ProgressStore progressStore = storeManager.progressStore;
		BestResultPractice best = progressStore.retrievePractice(config.id);
		if (best == null)
		{
			best = new BestResultPractice();
			best.matchId = config.id;
		}
		best.attempts += 1;
		bool passed = finish.won && !finish.forfeit;
		if (passed)
		{
			int stars = Score.getStars(participants.player1.score, participants.player2.score);
			if (!best.complete || stars >= best.stars)
			{
				best.stars = stars;
				best.playerScore = participants.player1.score;
				best.opponentScore = participants.player2.score;
			}
			best.complete = true;
			best.syncRequired = true;
		}
		progressStore.storePractice(best);
		GAManager.logTrainingProgress(config.id, resultState, best.attempts);
		if (passed)
			storeManager.trainingService.submitResult(config, best, participants.player1.scoreConfig, participants.player2.scoreConfig);
	}
}
