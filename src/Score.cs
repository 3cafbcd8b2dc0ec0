using System;

/// <summary>
/// One side's running score in a match: points (in points-scored games), sets won, whether this
/// side has won, and its fastest serve in mph.
/// </summary>
[Serializable]
public class Score
{
	public int points;

	public int sets;

	public bool won;

	public double fastestServe;

	/// <summary>
	/// Stars for a finished training match: none for a loss, three for a win that conceded nothing,
	/// two for a win by more than double the opponent's score, else one. Sets are compared when
	/// both sides have some, points otherwise.
	/// </summary>
	public static int getStars(Score playerScore, Score opponentScore)
	{
		if (playerScore == null || opponentScore == null || !playerScore.won)
			return 0;
		bool bySets = playerScore.sets + opponentScore.sets > 0;
		int mine = bySets ? playerScore.sets : playerScore.points;
		int theirs = bySets ? opponentScore.sets : opponentScore.points;
		if (theirs == 0)
			return 3;
		if (mine > 2 * theirs)
			return 2;
		return 1;
	}
}
