/*
 * Keeps the player's progress in a local database with three tables, all created when the store is
 * constructed: practice results keyed by match id, daily challenge results keyed by match id and
 * gender, and tour standings keyed by player, season and tournament. Gender and player id are read
 * from the account store's current account on every use, so what queries see or stamp on rows
 * follows whichever account is signed in at that moment. Writes use REPLACE, so a row with the
 * same key is overwritten whole. The syncRequired columns mark rows the server still needs, and
 * markPracticeSynced and deleteSyncedDailyResult act on them once it has them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress in progress.db: the best result of each training and tutorial match,
/// daily challenge results until the server has them, and tour standings (the user's and the
/// other tour players'). Every table carries the gender the row was written for.
/// </summary>
[Serializable]
public class ProgressStore
{
	/// <summary>
	/// The training ranks; a boss win moves the player to the next one.
	/// </summary>
	public enum TrainingLevel
	{
		Novice,
		Intermediate,
		Advance,
		Pro,
		SuperStar
	}

	/// <summary>
	/// Source of the gender and player id. It may be null; both getters then fall back to their
	/// defaults.
	/// </summary>
	private AccountStore accountStore;

	/// <summary>
	/// Read for the tutorialCompleted flag in getCurrentTrainingLevel, which does not null-check
	/// it, so the constructor needs a non-null store.
	/// </summary>
	private SettingsStore settingsStore;

	/// <summary>
	/// Field initialisers run before the constructor body, so db already exists when the
	/// constructor creates the tables.
	/// </summary>
	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.progressDb);

	public ProgressStore(AccountStore accountStore, SettingsStore settingsStore)
	{
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;
		// IF NOT EXISTS leaves existing tables and rows untouched on later constructions. Practice
		// is keyed by matchId alone, so each match has one row whatever the gender, and the gender
		// column only records who wrote it. Booleans are stored as INTEGER and read back with
		// DBScript.toBool.
		db.query("CREATE TABLE IF NOT EXISTS practice ( matchId TEXT PRIMARY KEY, gender TEXT, attempts INTEGER, complete INTEGER, stars INTEGER, " +
			"playerPoints INTEGER, playerSets INTEGER, playerWon INTEGER, opponentPoints INTEGER, opponentSets INTEGER, opponentWon INTEGER, " +
			"hasScore INTEGER, syncRequired INTEGER )");
		// The key includes gender, so the same challenge can hold one row for each gender side by
		// side.
		db.query("CREATE TABLE IF NOT EXISTS dailyResults ( matchId TEXT, gender TEXT, eventType TEXT, isForfeited INTEGER, state TEXT, " +
			"totalPlayers INTEGER, syncRequired INTEGER, playerScore INTEGER, opponentScore INTEGER, won INTEGER, PRIMARY KEY (matchId, gender) )");
		// Gender is not part of this key. The cumlativePoints spelling must match every query
		// below that names the column.
		db.query("CREATE TABLE IF NOT EXISTS tourStats ( playerId TEXT, seasonId INTEGER, tournamentId INTEGER, gender TEXT, result INTEGER, " +
			"points INTEGER, cumlativePoints INTEGER, rank INTEGER, syncRequired INTEGER, time INTEGER, PRIMARY KEY (playerId, seasonId, tournamentId) )");
	}

	/// <summary>
	/// Defaults to "male" when there is no account store or no account, and also when the account
	/// is not female.
	/// </summary>
	private string gender
	{
		get
		{
			PlayerAccount account = (accountStore != null) ? accountStore.playerAccount : null;
			return (account != null && account.female) ? "female" : "male";
		}
	}

	/// <summary>
	/// An empty string when there is no account or its playerId is null. Tour queries then match
	/// rows stored under an empty id.
	/// </summary>
	private string playerId
	{
		get
		{
			PlayerAccount account = (accountStore != null) ? accountStore.playerAccount : null;
			return (account != null) ? (account.playerId ?? string.Empty) : string.Empty;
		}
	}

	/// <summary>
	/// 0 until the tutorial is done, then 1 (novice) plus one for each boss of the player's gender
	/// beaten, up to TrainingLevels.FiveStar.
	/// </summary>
	public virtual int getCurrentTrainingLevel()
	{
		// Any value that is not positive means the tutorial is unfinished, and the level stays 0.
		if (settingsStore.retrieve("tutorialCompleted") <= 0)
			return 0;
		bool female = gender == "female";
		int level = 1;
		// Only completed rows count, and the matchId key means no match is counted twice. For
		// example, with the tutorial done and two female boss matches complete, a female player
		// gets 1 + 2 = 3, capped at TrainingLevels.FiveStar.
		foreach (DataRow row in db.query("SELECT matchId FROM practice WHERE complete = 1").Rows)
		{
			string id = (string)row["matchId"];
			// Bosses of the other gender are skipped even when their rows are complete.
			if (GameModes.isBoss(id) && GameModes.isFemale(id) == female)
				level++;
		}
		return Math.Min(level, TrainingLevels.FiveStar);
	}

	private static BestResultPractice readPractice(DataRow row)
	{
		BestResultPractice result = new BestResultPractice();
		result.matchId = (string)row["matchId"];
		result.attempts = DBScript.toInt(row["attempts"]);
		result.complete = DBScript.toBool(row["complete"]);
		result.stars = DBScript.toInt(row["stars"]);
		result.syncRequired = DBScript.toBool(row["syncRequired"]);
		// When hasScore is false, the score columns hold the zeros storePractice wrote, so
		// playerScore and opponentScore are not assigned at all.
		if (DBScript.toBool(row["hasScore"]))
		{
			result.playerScore = new Score();
			result.playerScore.points = DBScript.toInt(row["playerPoints"]);
			result.playerScore.sets = DBScript.toInt(row["playerSets"]);
			result.playerScore.won = DBScript.toBool(row["playerWon"]);
			result.opponentScore = new Score();
			result.opponentScore.points = DBScript.toInt(row["opponentPoints"]);
			result.opponentScore.sets = DBScript.toInt(row["opponentSets"]);
			result.opponentScore.won = DBScript.toBool(row["opponentWon"]);
		}
		return result;
	}

	/// <summary>
	/// The best result of a match, or null when it has not been played.
	/// </summary>
	public virtual BestResultPractice retrievePractice(string matchId)
	{
		// matchId is the primary key, so there is at most one row and Rows[0] is the only
		// candidate.
		DataTable table = db.query("SELECT * FROM practice WHERE matchId = :matchId", ":matchId", matchId);
		return (table.Rows.Count == 0) ? null : readPractice(table.Rows[0]);
	}

	/// <summary>
	/// Every stored result, by match id.
	/// </summary>
	public virtual Hashtable retrieveAllPractice()
	{
		Hashtable all = new Hashtable();
		// Keys are unique match ids, so no entry is overwritten.
		foreach (DataRow row in db.query("SELECT * FROM practice").Rows)
		{
			BestResultPractice result = readPractice(row);
			all[result.matchId] = result;
		}
		return all;
	}

	/// <summary>
	/// Whether each played match is passed, by match id.
	/// </summary>
	public virtual Dictionary<string, bool> retrieveWonPractice()
	{
		Dictionary<string, bool> won = new Dictionary<string, bool>();
		// Matches never played have no entry, which callers can tell apart from false (played but
		// not passed).
		foreach (DataRow row in db.query("SELECT matchId, complete FROM practice").Rows)
			won[(string)row["matchId"]] = DBScript.toBool(row["complete"]);
		return won;
	}

	public virtual void storePractice(BestResultPractice result)
	{
		// Both scores must be present. If only one is set, neither is stored, and the row reads
		// back without scores.
		bool hasScore = result.playerScore != null && result.opponentScore != null;
		// REPLACE rewrites every column, so the caller must pass the full result, not just the
		// changed fields. Gender is taken from the current account, not from the result.
		db.query("REPLACE INTO practice (matchId, gender, attempts, complete, stars, playerPoints, playerSets, playerWon, opponentPoints, opponentSets, " +
			"opponentWon, hasScore, syncRequired) VALUES (:matchId, :gender, :attempts, :complete, :stars, :playerPoints, :playerSets, :playerWon, " +
			":opponentPoints, :opponentSets, :opponentWon, :hasScore, :syncRequired)",
			":matchId", result.matchId, ":gender", gender, ":attempts", result.attempts, ":complete", result.complete, ":stars", result.stars,
			":playerPoints", hasScore ? result.playerScore.points : 0, ":playerSets", hasScore ? result.playerScore.sets : 0,
			":playerWon", hasScore && result.playerScore.won, ":opponentPoints", hasScore ? result.opponentScore.points : 0,
			":opponentSets", hasScore ? result.opponentScore.sets : 0, ":opponentWon", hasScore && result.opponentScore.won,
			":hasScore", hasScore, ":syncRequired", result.syncRequired);
	}

	public virtual void markPracticeSynced(string matchId, bool syncRequired)
	{
		// Only changes an existing row; for an unplayed match it writes nothing.
		db.query("UPDATE practice SET syncRequired = :syncRequired WHERE matchId = :matchId", ":syncRequired", syncRequired, ":matchId", matchId);
	}

	/// <summary>
	/// Marks the tutorial matches complete or not, adding a result for those not played.
	/// </summary>
	public virtual void toogleTutorialsCompletion(List<string> matchIds, bool complete)
	{
		foreach (string matchId in matchIds)
		{
			// Reading first keeps the attempts, stars and scores of played matches; only the
			// complete flag changes.
			BestResultPractice result = retrievePractice(matchId);
			if (result == null)
			{
				result = new BestResultPractice();
				result.matchId = matchId;
			}
			result.complete = complete;
			storePractice(result);
		}
	}

	/// <summary>
	/// The stored result of a daily challenge for the player's gender, or null.
	/// </summary>
	public virtual LiveEventResult retrieveDailyResult(string matchId)
	{
		// Only the current gender's row is returned, even when the other gender has a row for the
		// same match.
		DataTable table = db.query("SELECT * FROM dailyResults WHERE matchId = :matchId AND gender = :gender", ":matchId", matchId, ":gender", gender);
		if (table.Rows.Count == 0)
			return null;
		DataRow row = table.Rows[0];
		LiveEventResult result = new LiveEventResult();
		result.matchId = (string)row["matchId"];
		result.gender = DBScript.toStr(row["gender"]);
		result.eventType = DBScript.toStr(row["eventType"]);
		result.isForfeited = DBScript.toBool(row["isForfeited"]);
		result.state = DBScript.toStr(row["state"]);
		result.totalPlayers = DBScript.toInt(row["totalPlayers"]);
		result.syncRequired = DBScript.toBool(row["syncRequired"]);
		result.playerScore = DBScript.toInt(row["playerScore"]);
		result.opponentScore = DBScript.toInt(row["opponentScore"]);
		result.won = DBScript.toBool(row["won"]);
		return result;
	}

	public virtual void storeDailyResults(List<LiveEventResult> results)
	{
		foreach (LiveEventResult result in results)
		{
			// Fills the gender into the caller's object as well as into the row.
			if (string.IsNullOrEmpty(result.gender))
				result.gender = gender;
			db.query("REPLACE INTO dailyResults (matchId, gender, eventType, isForfeited, state, totalPlayers, syncRequired, playerScore, opponentScore, " +
				"won) VALUES (:matchId, :gender, :eventType, :isForfeited, :state, :totalPlayers, :syncRequired, :playerScore, :opponentScore, :won)",
				":matchId", result.matchId, ":gender", result.gender, ":eventType", result.eventType, ":isForfeited", result.isForfeited,
				":state", result.state, ":totalPlayers", result.totalPlayers, ":syncRequired", result.syncRequired,
				":playerScore", result.playerScore, ":opponentScore", result.opponentScore, ":won", result.won);
		}
	}

	/// <summary>
	/// Drops a daily result the server now holds.
	/// </summary>
	public virtual void deleteSyncedDailyResult(string matchId, string gender)
	{
		// The parameter shadows the property, hence this.gender. A null gender falls back to the
		// current account's gender.
		db.query("DELETE FROM dailyResults WHERE matchId = :matchId AND gender = :gender", ":matchId", matchId, ":gender", gender ?? this.gender);
	}

	/// <summary>
	/// Keeps tour standings (the user's and other players'), replacing those of the same player,
	/// season and tournament.
	/// </summary>
	public virtual void storeTournamentResults(List<TournamentResult> results)
	{
		foreach (TournamentResult result in results)
		{
			// A null playerId or gender falls back to the current account's. The time is stored as
			// a long integer.
			db.query("REPLACE INTO tourStats (playerId, seasonId, tournamentId, gender, result, points, cumlativePoints, rank, syncRequired, time) VALUES (" +
				":playerId, :seasonId, :tournamentId, :gender, :result, :points, :cumlativePoints, :rank, :syncRequired, :time)",
				":playerId", result.playerId ?? playerId, ":seasonId", result.seasonId, ":tournamentId", result.tournamentId,
				":gender", result.gender ?? gender, ":result", result.result, ":points", result.points, ":cumlativePoints", result.cumlativePoints,
				":rank", result.rank, ":syncRequired", result.syncRequired, ":time", (long)result.time);
		}
	}

	private List<TournamentResult> readTourStats(DataTable table)
	{
		List<TournamentResult> list = new List<TournamentResult>();
		foreach (DataRow row in table.Rows)
		{
			TournamentResult result = new TournamentResult();
			result.playerId = DBScript.toStr(row["playerId"]);
			result.seasonId = DBScript.toInt(row["seasonId"]);
			result.tournamentId = DBScript.toInt(row["tournamentId"]);
			result.gender = DBScript.toStr(row["gender"]);
			result.result = DBScript.toInt(row["result"]);
			result.points = DBScript.toInt(row["points"]);
			result.cumlativePoints = DBScript.toInt(row["cumlativePoints"]);
			result.rank = DBScript.toInt(row["rank"]);
			result.syncRequired = DBScript.toBool(row["syncRequired"]);
			// The stored integer is read as a double and narrowed to uint for the time field.
			result.time = (uint)DBScript.toDouble(row["time"]);
			list.Add(result);
		}
		return list;
	}

	/// <summary>
	/// The user's tournament results, latest first; null when there are none.
	/// </summary>
	public virtual List<TournamentResult> getPlayerCurrentTourStats()
	{
		// Sorted newest season first, then newest tournament within each season. An empty result
		// becomes null rather than an empty list.
		List<TournamentResult> list = readTourStats(db.query("SELECT * FROM tourStats WHERE playerId = :playerId ORDER BY seasonId DESC, tournamentId DESC",
			":playerId", playerId));
		return (list.Count == 0) ? null : list;
	}

	/// <summary>
	/// The user's results in their latest season (key 0) and the season before (key 1), each in
	/// tournament order.
	/// </summary>
	public virtual Dictionary<int, object> getPlayerLastTwoSeasonsStats()
	{
		// An aggregate with no matching rows still returns one row with a NULL seasonId, so
		// Rows[0] exists; DBScript.toInt converts that NULL.
		DataTable latest = db.query("SELECT MAX(seasonId) AS seasonId FROM tourStats WHERE playerId = :playerId", ":playerId", playerId);
		int season = DBScript.toInt(latest.Rows[0]["seasonId"]);
		Dictionary<int, object> stats = new Dictionary<int, object>();
		// Key 0 holds season, key 1 holds season - 1. For example, with latest season 5, the keys
		// hold seasons 5 and 4. A season with no results gives an empty list, not null.
		for (int i = 0; i < 2; i++)
		{
			stats[i] = readTourStats(db.query("SELECT * FROM tourStats WHERE playerId = :playerId AND seasonId = :seasonId ORDER BY tournamentId",
				":playerId", playerId, ":seasonId", season - i));
		}
		return stats;
	}

	public virtual List<string> getAllPlayerIdsFromTourStats()
	{
		List<string> ids = new List<string>();
		// DISTINCT returns each id once, including the empty id where such rows exist.
		foreach (DataRow row in db.query("SELECT DISTINCT playerId FROM tourStats").Rows)
			ids.Add(DBScript.toStr(row["playerId"]));
		return ids;
	}

	public virtual void updatePlayerIdFromTourStats(string oldPlayerId, string newPlayerId)
	{
		// Re-keys every row of the old id to the new one, in a single statement.
		db.query("UPDATE tourStats SET playerId = :newPlayerId WHERE playerId = :oldPlayerId", ":newPlayerId", newPlayerId, ":oldPlayerId", oldPlayerId);
	}

	public virtual void updateGenderInAllTables(string gender)
	{
		// Overwrites gender on every row of all three tables. getCurrentTrainingLevel is
		// unaffected, because it takes gender from the match id, not from this column.
		db.query("UPDATE practice SET gender = :gender", ":gender", gender);
		db.query("UPDATE dailyResults SET gender = :gender", ":gender", gender);
		db.query("UPDATE tourStats SET gender = :gender", ":gender", gender);
	}

	/// <summary>
	/// Forgets all progress (sign-out).
	/// </summary>
	public virtual void flush()
	{
		// Empties the rows but keeps the tables, so the store stays usable without being
		// constructed again.
		db.query("DELETE FROM practice");
		db.query("DELETE FROM dailyResults");
		db.query("DELETE FROM tourStats");
	}

	/// <summary>
	/// Starts the signed-in player over: all progress is dropped, as on sign-out.
	/// </summary>
	public virtual void reset()
	{
		// Does exactly what flush does; nothing else is reset.
		flush();
	}
}
