using System;

/// <summary>
/// An open database file for SQLStatement; connection is null until open and after close.
/// </summary>
[Serializable]
public class SQLConnection
{
	public SqliteDatabase connection;

	public virtual void open(string path)
	{
		close();
		connection = new SqliteDatabase(path);
	}

	public virtual void close()
	{
		if (connection != null)
		{
			connection.Close();
			connection = null;
		}
	}
}
