using System;
using System.Collections;

/// <summary>
/// The player's event data (events.db): the stores of tour draws and exhibition matches keep
/// their tables here.
/// </summary>
[Serializable]
public class EventsStore
{
	private AccountStore accountStore;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.playerEventsDb);

	public EventsStore(AccountStore accountStore)
	{
		this.accountStore = accountStore;
	}

	/// <summary>
	/// Runs sql on events.db with its ":name" parameters given as name, value pairs.
	/// </summary>
	public virtual DataTable query(string sql, params object[] nameValues)
	{
		return db.query(sql, nameValues);
	}

	/// <summary>
	/// Empties every table (sign-out).
	/// </summary>
	public virtual void flush()
	{
		foreach (DataRow row in query("SELECT name FROM sqlite_master WHERE type = 'table'").Rows)
			query("DELETE FROM \"" + ((string)row["name"]).Replace("\"", "\"\"") + "\"");
	}

	public virtual void dispose()
	{
		db.close();
	}
}
