using System;

/// <summary>
/// The player's best result in one training or tutorial match, kept in progress.db.
/// </summary>
[Serializable]
public class BestResultPractice
{
	public string matchId;

	public int attempts;

	public bool complete;

	public int stars;

	public Score playerScore;

	public Score opponentScore;

	/// <summary>
	/// Set while the server does not have this result yet.
	/// </summary>
	public bool syncRequired;
}
