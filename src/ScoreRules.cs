using System;

/// <summary>
/// The scoring of a match, kept in each player's Score and ScoreConfig (PlayerEntityWrapper).
/// Score.points counts the points of the game being played (in a "points" match, all the points);
/// a game goes to the first to four points two clear (0, 15, 30, 40, deuce and advantage), or in a
/// tie-break to the first to seven two clear. The games of set n are ScoreConfig.set{n}; a set goes
/// to the first to six games two clear, with a tie-break at 6-6 (7-6), and Score.sets counts the
/// sets won. The match's GameType says what is counted: a "sets" match is the best of
/// numberOfSets sets, a "games" match (one set, no tie-break) the best of gameLength games, a
/// "points" match (one tie-break-like game) the best of gameLength points. The server changes
/// after each game, and in tie-breaks and points matches after the first point and every two.
/// </summary>
[Serializable]
public class ScoreRules
{
	/// <summary>What a point decided: awardPoint's result.</summary>
	[NonSerialized]
	public const int point = 0;
	[NonSerialized]
	public const int game = 1;
	[NonSerialized]
	public const int set = 2;
	[NonSerialized]
	public const int match = 3;

	[NonSerialized]
	public const int gamesInSet = 6;
	[NonSerialized]
	public const int maxSets = 5;

	private static readonly string[] calls = new string[] { "0", "15", "30", "40" };

	public static string scoreType(MatchConfig config)
	{
		return config.gameType != null ? config.gameType.scoreType : ScoreType.sets;
	}

	/// <summary>How many sets, games or points win the match: a majority of the match's length.</summary>
	public static int toWin(MatchConfig config)
	{
		string type = scoreType(config);
		int length = type == ScoreType.sets ? config.numberOfSets : config.gameType.gameLength;
		return Math.Max(1, length) / 2 + 1;
	}

	/// <summary>The set being played, from 1.</summary>
	public static int currentSet(Participants participants)
	{
		return Math.Min(maxSets, participants.player1.score.sets + participants.player2.score.sets + 1);
	}

	public static int getGames(PlayerEntityWrapper player, int set)
	{
		ScoreConfig s = player.scoreConfig;
		switch (set)
		{
			case 1: return s.set1;
			case 2: return s.set2;
			case 3: return s.set3;
			case 4: return s.set4;
			default: return s.set5;
		}
	}

	private static void addGame(PlayerEntityWrapper player, int set)
	{
		ScoreConfig s = player.scoreConfig;
		switch (set)
		{
			case 1: s.set1++; break;
			case 2: s.set2++; break;
			case 3: s.set3++; break;
			case 4: s.set4++; break;
			default: s.set5++; break;
		}
	}

	public static PlayerEntityWrapper other(Participants participants, PlayerEntityWrapper player)
	{
		return player == participants.player1 ? participants.player2 : participants.player1;
	}

	/// <summary>True while the points are counted one by one: a tie-break, or a points match.</summary>
	public static bool isTiebreak(Participants participants, MatchConfig config)
	{
		string type = scoreType(config);
		if (type == ScoreType.points)
			return true;
		if (type == ScoreType.games)
			return false;
		int set = currentSet(participants);
		return getGames(participants.player1, set) == gamesInSet && getGames(participants.player2, set) == gamesInSet;
	}

	/// <summary>1 to serve from the deuce court (an even number of points played in the game), -1 from the advantage court.</summary>
	public static int serviceSide(Participants participants)
	{
		return (participants.player1.score.points + participants.player2.score.points) % 2 == 0 ? 1 : -1;
	}

	/// <summary>True when the receiver wins the game with the next point.</summary>
	public static bool isBreakPoint(Participants participants, MatchConfig config)
	{
		if (isTiebreak(participants, config))
			return false;
		int receiver = participants.receiver.score.points;
		int server = participants.server.score.points;
		return receiver >= 3 && receiver > server;
	}

	/// <summary>
	/// How the player's points in the game are called: 0, 15, 30, 40 or AD; in a tie-break the count.
	/// </summary>
	public static string pointsCall(Participants participants, MatchConfig config, PlayerEntityWrapper player)
	{
		int mine = player.score.points;
		if (isTiebreak(participants, config))
			return mine.ToString();
		int theirs = other(participants, player).score.points;
		if (mine >= 3 && theirs >= 3)
			return mine > theirs ? "AD" : "40";
		return calls[Math.Min(mine, 3)];
	}

	/// <summary>
	/// Gives the point to the winner, then the game, set and match it may win, and changes the
	/// server when due. Returns point, game, set or match.
	/// </summary>
	public static int awardPoint(Participants participants, MatchConfig config, PlayerEntityWrapper winner)
	{
		PlayerEntityWrapper loser = other(participants, winner);
		bool tiebreak = isTiebreak(participants, config);
		winner.score.points++;
		int mine = winner.score.points;
		int theirs = loser.score.points;
		string type = scoreType(config);

		if (type == ScoreType.points)
		{
			if (mine >= toWin(config))
				return winMatch(winner);
			changeServerInTiebreak(participants);
			return point;
		}
		if (!(tiebreak ? mine >= 7 : mine >= 4) || mine - theirs < 2)
		{
			if (tiebreak)
				changeServerInTiebreak(participants);
			return point;
		}

		// The game is won.
		winner.score.points = 0;
		loser.score.points = 0;
		int setNumber = type == ScoreType.games ? 1 : currentSet(participants);
		addGame(winner, setNumber);
		int games = getGames(winner, setNumber);
		int otherGames = getGames(loser, setNumber);
		changeServer(participants);
		if (type == ScoreType.games)
			return games >= toWin(config) ? winMatch(winner) : game;
		if (!(games >= gamesInSet && games - otherGames >= 2) && !(tiebreak && games > otherGames))
			return game;

		// The set is won.
		winner.score.sets++;
		if (winner.score.sets >= toWin(config))
			return winMatch(winner);
		return set;
	}

	private static int winMatch(PlayerEntityWrapper winner)
	{
		winner.score.won = true;
		return match;
	}

	private static void changeServerInTiebreak(Participants participants)
	{
		if ((participants.player1.score.points + participants.player2.score.points) % 2 == 1)
			changeServer(participants);
	}

	public static void changeServer(Participants participants)
	{
		PlayerEntityWrapper server = participants.server;
		participants.server = participants.receiver;
		participants.receiver = server;
	}
}
