using System;

/// <summary>
/// One player's standing after one tournament of a season: the round reached (result), the points
/// earned, the season total so far, the rank after it and when it ended (Unix seconds).
/// </summary>
[Serializable]
public class TournamentResult
{
	public string playerId;

	public int seasonId;

	public int tournamentId;

	public int result;

	public int points;

	public int cumlativePoints;

	public int rank;

	public string gender;

	public uint time;

	/// <summary>
	/// Set while the server does not have the user's result yet.
	/// </summary>
	public bool syncRequired;
}
