using System;
using System.Collections;

/// <summary>
/// The match cut off mid-way, kept in settings.db so it can be resumed: the ids, mode, level,
/// season and start time to rebuild its configuration and the encoded engine state.
/// </summary>
[Serializable]
public class CurrentMatchStore
{
	private string databasePath;

	public CurrentMatchStore()
	{
		databasePath = STCommon.connectionString + StoreConfig.settingsDb;
		query("CREATE TABLE IF NOT EXISTS currentMatch ( id INTEGER PRIMARY KEY, matchId TEXT, matchGameMode TEXT, matchGameLevel INTEGER, " +
			"matchPlayerId TEXT, matchOpponentId TEXT, matchStartTime REAL, seasonId INTEGER, matchEngineState TEXT )");
	}

	private DataTable query(string sql, params object[] nameValues)
	{
		Hashtable parameters = StoreDatabase.parameters(nameValues);
		SqliteDatabase db = new SqliteDatabase(databasePath);
		try
		{
			return db.ExecuteQuery(sql, parameters);
		}
		finally
		{
			db.Close();
		}
	}

	public virtual void storeMatch(CurrentMatchData data)
	{
		query("REPLACE INTO currentMatch (id, matchId, matchGameMode, matchGameLevel, matchPlayerId, matchOpponentId, matchStartTime, seasonId, " +
			"matchEngineState) VALUES (1, :matchId, :matchGameMode, :matchGameLevel, :matchPlayerId, :matchOpponentId, :matchStartTime, :seasonId, " +
			":matchEngineState)", ":matchId", data.matchId, ":matchGameMode", data.matchGameMode, ":matchGameLevel", data.matchGameLevel,
			":matchPlayerId", data.matchPlayerId, ":matchOpponentId", data.matchOpponentId, ":matchStartTime", (double)data.matchStartTime,
			":seasonId", data.seasonId, ":matchEngineState", data.matchEngineState);
	}

	/// <summary>
	/// The stored match, or null.
	/// </summary>
	public virtual CurrentMatchData retrieve()
	{
		DataTable table = query("SELECT * FROM currentMatch WHERE id = 1");
		if (table.Rows.Count == 0)
			return null;
		DataRow row = table.Rows[0];
		CurrentMatchData data = new CurrentMatchData();
		data.matchId = DBScript.toStr(row["matchId"]);
		data.matchGameMode = DBScript.toStr(row["matchGameMode"]);
		data.matchGameLevel = DBScript.toInt(row["matchGameLevel"]);
		data.matchPlayerId = DBScript.toStr(row["matchPlayerId"]);
		data.matchOpponentId = DBScript.toStr(row["matchOpponentId"]);
		data.matchStartTime = DBScript.toInt(row["matchStartTime"]);
		data.seasonId = DBScript.toInt(row["seasonId"]);
		data.matchEngineState = DBScript.toStr(row["matchEngineState"]);
		return data;
	}

	/// <summary>
	/// Forgets the match once it has finished or been given up.
	/// </summary>
	public virtual void clearMatch()
	{
		query("DELETE FROM currentMatch");
	}

	/// <summary>
	/// Forgets everything stored about the current match (sign-out).
	/// </summary>
	public virtual void clear()
	{
		query("DELETE FROM currentMatch");
	}
}
