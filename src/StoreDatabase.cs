using System;
using System.Collections;

/// <summary>
/// A store's database file in the data folder, opened on the first query and kept open until closed.
/// </summary>
[Serializable]
public class StoreDatabase
{
	private string name;
	private SqliteDatabase connection;

	public StoreDatabase(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Runs sql with its ":name" parameters given as name, value pairs.
	/// </summary>
	public virtual DataTable query(string sql, params object[] nameValues)
	{
		if (connection == null)
			connection = new SqliteDatabase(STCommon.connectionString + name);
		return connection.ExecuteQuery(sql, parameters(nameValues));
	}

	/// <summary>
	/// The parameters given as name, value pairs, as a table.
	/// </summary>
	public static Hashtable parameters(object[] nameValues)
	{
		Hashtable parameters = new Hashtable();
		for (int i = 0; i + 1 < nameValues.Length; i += 2)
			parameters[nameValues[i]] = nameValues[i + 1];
		return parameters;
	}

	/// <summary>
	/// Closes the file; the next query opens it again.
	/// </summary>
	public virtual void close()
	{
		if (connection != null)
		{
			connection.Close();
			connection = null;
		}
	}
}
