using System;

/// <summary>
/// The result of a daily (or other live) event match, kept in progress.db until the server has it.
/// </summary>
[Serializable]
public class LiveEventResult
{
	public string matchId;

	public string gender;

	public string eventType;

	public bool isForfeited;

	public string state;

	public int totalPlayers;

	public bool syncRequired;

	public int playerScore;

	public int opponentScore;

	public bool won;
}
