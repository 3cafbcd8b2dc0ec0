using System;

/// <summary>
/// One player's standing after one tournament of a season: the round reached (result), the points
/// earned, the season total so far and the rank after it.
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

	/// <summary>
	/// Set while the server does not have the user's result yet.
	/// </summary>
	public bool syncRequired;
}
