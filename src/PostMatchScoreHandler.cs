using System;

/// <summary>
/// Records a finished match's result in the stores and services. Each mode has its own, made with
/// the mode's FinishBase; the match config carries it, and FinishBaseSystem.finishMatch runs it once
/// the outcome is set.
/// </summary>
[Serializable]
public abstract class PostMatchScoreHandler
{
	protected StoreManager storeManager;
	protected FinishBase finish;

	protected PostMatchScoreHandler(StoreManager storeManager, FinishBase finish)
	{
		this.storeManager = storeManager;
		this.finish = finish;
	}

	/// <summary>participants.player1 is the user, player2 the opponent.</summary>
	public abstract void handleScore(MatchConfig config, Participants participants);

	/// <summary>"forfeit", "won" or "lost", as the analytics log it.</summary>
	protected virtual string resultState
	{
		get { return finish.forfeit ? "forfeit" : (finish.won ? "won" : "lost"); }
	}

	/// <summary>
	/// A player's score in the match's own terms: points in a points match, games in a one-set
	/// games match, sets otherwise.
	/// </summary>
	protected static int matchScore(PlayerEntityWrapper player, MatchConfig config)
	{
		string scoreType = config.gameType != null ? config.gameType.scoreType : ScoreType.sets;
		if (scoreType == ScoreType.points)
			return player.score.points;
		if (scoreType == ScoreType.games)
			return player.scoreConfig.set1;
		return player.score.sets;
	}
}
