using System;

/// <summary>
/// A match cut off mid-way as it is stored: enough to rebuild its config, its start time, and the
/// engine state encoded as JSON text.
/// </summary>
[Serializable]
public class CurrentMatchData
{
	public string matchId;
	public string matchGameMode;
	public int matchGameLevel;
	public string matchPlayerId;
	public string matchOpponentId;
	/// <summary>A Unix timestamp in seconds.</summary>
	public int matchStartTime;
	public int seasonId;
	public string matchEngineState;
}
