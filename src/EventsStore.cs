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

	private SqliteDatabase _connection;

	public EventsStore(AccountStore accountStore)
	{
		this.accountStore = accountStore;
	}

	private SqliteDatabase connection
	{
		get
		{
			if (_connection == null)
				_connection = new SqliteDatabase(STCommon.connectionString + StoreConfig.playerEventsDb);
			return _connection;
		}
	}

	/// <summary>
	/// Runs sql on events.db with its ":name" parameters given as name, value pairs.
	/// </summary>
	public virtual DataTable query(string sql, params object[] nameValues)
	{
		Hashtable parameters = new Hashtable();
		for (int i = 0; i + 1 < nameValues.Length; i += 2)
			parameters[nameValues[i]] = nameValues[i + 1];
		return connection.ExecuteQuery(sql, parameters);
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
		if (_connection != null)
		{
			_connection.Close();
			_connection = null;
		}
	}
}
