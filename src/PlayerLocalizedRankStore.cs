using System;
using System.Collections;
using LitJson;

/// <summary>
/// The last ranking table fetched (ranking.db): its week and its players, each kept as JSON.
/// </summary>
[Serializable]
public class PlayerLocalizedRankStore
{
	private StoreManager storeManager;

	private SqliteDatabase _connection;

	public PlayerLocalizedRankStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		query("CREATE TABLE IF NOT EXISTS worldRanking ( position INTEGER PRIMARY KEY, week INTEGER, player TEXT )");
	}

	private SqliteDatabase connection
	{
		get
		{
			if (_connection == null)
				_connection = new SqliteDatabase(STCommon.connectionString + StoreConfig.rankingDb);
			return _connection;
		}
	}

	private DataTable query(string sql, params object[] nameValues)
	{
		Hashtable parameters = new Hashtable();
		for (int i = 0; i + 1 < nameValues.Length; i += 2)
			parameters[nameValues[i]] = nameValues[i + 1];
		return connection.ExecuteQuery(sql, parameters);
	}

	public virtual void storePlayerRanking(STPlayerLocalizedRank ranking)
	{
		query("DELETE FROM worldRanking");
		UnityScript.Lang.Array players = ranking.world.players;
		for (int i = 0; players != null && i < players.length; i++)
		{
			query("INSERT INTO worldRanking (position, week, player) VALUES (:position, :week, :player)", ":position", i,
				":week", ranking.world.week, ":player", JsonMapper.ToJson(players[i]));
		}
	}

	/// <summary>
	/// The stored ranking; its players are JsonData objects.
	/// </summary>
	public virtual STPlayerLocalizedRank retrievePlayerRanking()
	{
		STPlayerLocalizedRank ranking = new STPlayerLocalizedRank();
		foreach (DataRow row in query("SELECT * FROM worldRanking ORDER BY position").Rows)
		{
			ranking.world.week = DBScript.toInt(row["week"]);
			ranking.world.players.Add(JsonMapper.ToObject((string)row["player"]));
		}
		return ranking;
	}

	public virtual void flush()
	{
		query("DELETE FROM worldRanking");
	}

	public virtual void dispose()
	{
		if (_connection != null)
		{
			_connection.Close();
			_connection = null;
		}
	}
}
