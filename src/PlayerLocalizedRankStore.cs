/*
 * Caches the last fetched world ranking in ranking.db, one row per position. Each player is
 * serialised with LitJson, and the week is repeated on every row. storePlayerRanking replaces the
 * whole table, and retrievePlayerRanking rebuilds the ranking with players in position order.
 */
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

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.rankingDb);

	public PlayerLocalizedRankStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		db.query("CREATE TABLE IF NOT EXISTS worldRanking ( position INTEGER PRIMARY KEY, week INTEGER, player TEXT )");
	}

	public virtual void storePlayerRanking(STPlayerLocalizedRank ranking)
	{
		// Old rows go first, so a shorter list leaves no stale positions.
		db.query("DELETE FROM worldRanking");
		UnityScript.Lang.Array players = ranking.world.players;
		for (int i = 0; players != null && i < players.length; i++)
		{
			// The position is the zero-based list index and the primary key.
			db.query("INSERT INTO worldRanking (position, week, player) VALUES (:position, :week, :player)", ":position", i,
				":week", ranking.world.week, ":player", JsonMapper.ToJson(players[i]));
		}
	}

	/// <summary>
	/// The stored ranking; its players are JsonData objects.
	/// </summary>
	public virtual STPlayerLocalizedRank retrievePlayerRanking()
	{
		STPlayerLocalizedRank ranking = new STPlayerLocalizedRank();
		foreach (DataRow row in db.query("SELECT * FROM worldRanking ORDER BY position").Rows)
		{
			// Every row holds the same week, so the last row read sets it. With no rows, the new
			// ranking keeps its default week.
			ranking.world.week = DBScript.toInt(row["week"]);
			ranking.world.players.Add(JsonMapper.ToObject((string)row["player"]));
		}
		return ranking;
	}

	public virtual void flush()
	{
		db.query("DELETE FROM worldRanking");
	}

	public virtual void dispose()
	{
		db.close();
	}
}
