using System;

/// <summary>
/// How a match is scored: scoreType is "sets", "games" or "points", and gameLength is how many of
/// them the match lasts.
/// </summary>
[Serializable]
public class GameType
{
	public string scoreType = "sets";
	public int gameLength;

	/// <summary>
	/// A match over that many sets.
	/// </summary>
	public GameType(int numberOfSets)
	{
		scoreType = "sets";
		gameLength = numberOfSets;
	}

	/// <summary>
	/// Gives the match this scoring: a sets match plays gameLength sets, any other kind one set.
	/// </summary>
	public virtual void assign(MatchConfig match)
	{
		match.gameType = this;
		match.numberOfSets = scoreType == "sets" ? gameLength : 1;
	}
}
