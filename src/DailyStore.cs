/*
 * Keeps daily challenges from the server in daily.db, one row per match id and gender. Each row
 * holds the raw JSON, with start and end times stored as columns so queries can filter by time
 * without parsing. Reads use the current player's gender, taken from the account, and rebuild a
 * DailyMatchChallenge from the stored JSON. Expired rows go only when deleteExpiredDailyEvents is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The daily challenges the server has listed, in daily.db, each kept as the JSON it came in with
/// its gender and the time it runs.
/// </summary>
[Serializable]
public class DailyStore
{
	private AccountStore accountStore;

	private EventsStore eventsStore;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.dailyDb);

	public DailyStore(AccountStore accountStore, EventsStore eventsStore)
	{
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;
		db.query("CREATE TABLE IF NOT EXISTS dailyEvents ( matchId TEXT, gender TEXT, startTime INTEGER, endTime INTEGER, json TEXT, PRIMARY KEY (matchId, gender) )");
	}

	private string gender
	{
		get
		{
			// Taken from the account's female flag; with no account store it is "male".
			PlayerAccount account = (accountStore != null) ? accountStore.playerAccount : null;
			return (account != null && account.female) ? "female" : "male";
		}
	}

	public virtual void storeDailyEvents(List<DailyMatchChallenge> events)
	{
		foreach (DailyMatchChallenge daily in events)
		{
			// Challenges without a gender are filed under the current player's gender. REPLACE
			// overwrites a row with the same match id and gender.
			db.query("REPLACE INTO dailyEvents (matchId, gender, startTime, endTime, json) VALUES (:matchId, :gender, :startTime, :endTime, :json)",
				":matchId", daily.matchId, ":gender", string.IsNullOrEmpty(daily.gender) ? gender : daily.gender, ":startTime", (long)daily.startTime,
				":endTime", (long)daily.endTime, ":json", daily.json);
		}
	}

	private static DailyMatchChallenge first(DataTable table)
	{
		// Only the first row is parsed; the caller's ORDER BY decides which row that is.
		return (table.Rows.Count == 0) ? null : new DailyMatchChallenge(JSON.Parse((string)table.Rows[0]["json"]));
	}

	/// <summary>
	/// The challenge of the player's gender running now (the earliest started), or null.
	/// </summary>
	public virtual DailyMatchChallenge getActiveDailyEvent()
	{
		long now = timestamp.now();
		// The window includes the start and excludes the end. For example, startTime 100 and
		// endTime 200 is active for now = 100 through 199.
		return first(db.query("SELECT json FROM dailyEvents WHERE gender = :gender AND startTime <= :now AND endTime > :now ORDER BY startTime",
			":gender", gender, ":now", now));
	}

	public virtual DailyMatchChallenge retrieveDailyEvent(string matchId)
	{
		return first(db.query("SELECT json FROM dailyEvents WHERE matchId = :matchId AND gender = :gender", ":matchId", matchId, ":gender", gender));
	}

	public virtual void deleteMatch(string matchId, string gender)
	{
		// A null gender means the current player's gender.
		db.query("DELETE FROM dailyEvents WHERE matchId = :matchId AND gender = :gender", ":matchId", matchId, ":gender", gender ?? this.gender);
	}

	public virtual void deleteExpiredDailyEvents()
	{
		// Uses the same end-exclusive bound, so exactly the rows that can no longer be active are
		// removed.
		db.query("DELETE FROM dailyEvents WHERE endTime <= :now", ":now", (long)timestamp.now());
	}
}
