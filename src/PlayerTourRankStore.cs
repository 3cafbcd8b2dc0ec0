/*
 * Stores tour rankings in ranking.db as one row per tournament result, grouped by rank. Each
 * statement opens its own SqliteDatabase and closes it in a finally block, so no connection stays
 * open between calls. storeTourRanks clears and refills the table, and retrieveTourRanks groups
 * the rows back into a list for each rank.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tour ranking table (ranking.db): for each rank, that player's tournament results.
/// </summary>
[Serializable]
public class PlayerTourRankStore
{
	private StoreManager storeManager;

	public PlayerTourRankStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		query("CREATE TABLE IF NOT EXISTS tourRanks ( rank INTEGER, playerId TEXT, seasonId INTEGER, tournamentId INTEGER, result INTEGER, " +
			"points INTEGER, cumlativePoints INTEGER, gender TEXT )");
	}

	private DataTable query(string sql, params object[] nameValues)
	{
		// Turns the alternating name and value arguments into the parameter table.
		Hashtable parameters = StoreDatabase.parameters(nameValues);
		SqliteDatabase db = new SqliteDatabase(STCommon.connectionString + StoreConfig.rankingDb);
		try
		{
			return db.ExecuteQuery(sql, parameters);
		}
		finally
		{
			// Runs even when the query throws, so the connection is always closed.
			db.Close();
		}
	}

	/// <summary>
	/// Replaces the table: rank to the List of TournamentResult of the player at that rank.
	/// </summary>
	public virtual void storeTourRanks(Dictionary<int, object> ranks)
	{
		// Clears first, so ranks missing from the new dictionary are gone afterwards.
		flush();
		foreach (KeyValuePair<int, object> rank in ranks)
		{
			// Each value must be a List of TournamentResult; any other type makes the cast throw.
			foreach (TournamentResult result in (List<TournamentResult>)rank.Value)
			{
				query("INSERT INTO tourRanks (rank, playerId, seasonId, tournamentId, result, points, cumlativePoints, gender) VALUES (:rank, " +
					":playerId, :seasonId, :tournamentId, :result, :points, :cumlativePoints, :gender)", ":rank", rank.Key,
					":playerId", result.playerId, ":seasonId", result.seasonId, ":tournamentId", result.tournamentId, ":result", result.result,
					":points", result.points, ":cumlativePoints", result.cumlativePoints, ":gender", result.gender);
			}
		}
	}

	/// <summary>
	/// Rank to the List of TournamentResult of the player at that rank, in tournament order.
	/// </summary>
	public virtual Dictionary<int, object> retrieveTourRanks()
	{
		Dictionary<int, object> ranks = new Dictionary<int, object>();
		// Sorted by rank, then season, then tournament, so each list comes out in tournament
		// order.
		foreach (DataRow row in query("SELECT * FROM tourRanks ORDER BY rank, seasonId, tournamentId").Rows)
		{
			int rank = DBScript.toInt(row["rank"]);
			// The first row of a rank creates its list. For example, rank 3 results from seasons 1
			// and 2 end up as one list of two.
			if (!ranks.ContainsKey(rank))
				ranks[rank] = new List<TournamentResult>();
			TournamentResult result = new TournamentResult();
			result.rank = rank;
			result.playerId = DBScript.toStr(row["playerId"]);
			result.seasonId = DBScript.toInt(row["seasonId"]);
			result.tournamentId = DBScript.toInt(row["tournamentId"]);
			result.result = DBScript.toInt(row["result"]);
			result.points = DBScript.toInt(row["points"]);
			result.cumlativePoints = DBScript.toInt(row["cumlativePoints"]);
			result.gender = DBScript.toStr(row["gender"]);
			((List<TournamentResult>)ranks[rank]).Add(result);
		}
		return ranks;
	}

	public virtual void flush()
	{
		query("DELETE FROM tourRanks");
	}
}
