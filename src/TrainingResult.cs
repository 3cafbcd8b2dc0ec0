using System;

/// <summary>
/// A finished training match as sent to and fetched from the server.
/// </summary>
[Serializable]
public class TrainingResult
{
	public string matchId;

	public string playerId;

	/// <summary>
	/// "complete" once the match is passed.
	/// </summary>
	public string result;

	public Score playerScore;

	public Score opponentScore;
}
