using System;
using System.Collections;

/// <summary>
/// One SQL statement run on an SQLConnection, with its values bound from parameters (":name"
/// keys) rather than written into the text.
/// </summary>
[Serializable]
public class SQLStatement
{
	public SQLConnection sqlConnection;

	public string text;

	public Hashtable parameters = new Hashtable();

	/// <summary>
	/// The record type the caller makes of the rows; the rows themselves come from getResult.
	/// </summary>
	public Type itemClass;

	private DataTable result;

	public virtual void execute()
	{
		result = sqlConnection.connection.ExecuteQuery(text, parameters);
	}

	/// <summary>
	/// The rows of the last execute; empty for a statement that returns none.
	/// </summary>
	public virtual DataTable getResult()
	{
		return result;
	}
}
