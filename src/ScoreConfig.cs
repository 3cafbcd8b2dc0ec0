using System;

/// <summary>
/// A player's match statistics for the scorecard: games won in each set and serve, winner and
/// break point counts.
/// </summary>
[Serializable]
public class ScoreConfig
{
	public int set1;
	public int set2;
	public int set3;
	public int set4;
	public int set5;
	public int aces;
	public int winners;
	/// <summary>First serves struck, and those that went in.</summary>
	public int serve1Total;
	public int serve1In;
	/// <summary>Points won and lost on this player's serve.</summary>
	public int serveWon;
	public int serveLost;
	/// <summary>Break points faced on this player's serve, and those lost.</summary>
	public int breakpointsExposed;
	public int breakpointsLost;
}
