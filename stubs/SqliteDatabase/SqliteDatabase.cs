// Stand-in for the SQLite kit (SqliteDatabase, DataTable, DataRow and Mono.Data.SqliteClient's
// SqliteException): runs the given SQL as written through the Microsoft.Data.Sqlite package.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

/// <summary>A connection to one database file, opened by Open and closed by Close.</summary>
public class SqliteDatabase
{
	SqliteConnection connection;

	public SqliteDatabase() { }
	public SqliteDatabase(string path) { Open(path); }

	/// <summary>Opens the database file, creating it when it does not exist.</summary>
	public void Open(string path)
	{
		Close();
		// No pooling, so that Close really releases the file and a later Open reads it anew.
		string connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
		try
		{
			connection = new SqliteConnection(connectionString);
			connection.Open();
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			connection = null;
			throw new SqliteException("Could not open database " + path + ": " + e.Message, e);
		}
	}

	public void Close()
	{
		if (connection != null)
		{
			connection.Dispose();
			connection = null;
		}
	}

	/// <summary>Runs the SQL (one or more statements) and gives the rows of the first statement
	/// that returns columns; an empty table for statements that return none.</summary>
	public DataTable ExecuteQuery(string query) { return ExecuteQuery(query, null); }

	/// <summary>As ExecuteQuery(query), with named parameters (":name" keys) bound to their values.</summary>
	public DataTable ExecuteQuery(string query, IDictionary parameters)
	{
		DataTable table = new DataTable();
		try
		{
			using (SqliteCommand command = Command(query, parameters))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				do
				{
					if (reader.FieldCount == 0 || table.Columns.Count > 0)
					{
						while (reader.Read()) { }
						continue;
					}
					for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i));
					while (reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						for (int i = 0; i < values.Length; i++) values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
						table.Rows.Add(new DataRow(table, values));
					}
				}
				while (reader.NextResult());
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			throw new SqliteException(e.Message + " (SQL: " + query + ")", e);
		}
		return table;
	}

	/// <summary>Runs the SQL (one or more statements) and gives the number of rows changed.</summary>
	public int ExecuteNonQuery(string query)
	{
		try
		{
			using (SqliteCommand command = Command(query, null)) return command.ExecuteNonQuery();
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			throw new SqliteException(e.Message + " (SQL: " + query + ")", e);
		}
	}

	SqliteCommand Command(string query, IDictionary parameters)
	{
		if (connection == null) throw new SqliteException("The database is not open (SQL: " + query + ")", null);
		SqliteCommand command = connection.CreateCommand();
		command.CommandText = query;
		if (parameters != null)
			foreach (DictionaryEntry p in parameters) command.Parameters.AddWithValue(p.Key.ToString(), p.Value ?? DBNull.Value);
		return command;
	}
}

/// <summary>The result of a query: its column names in order and its rows.</summary>
public class DataTable
{
	public readonly List<string> Columns = new List<string>();
	public readonly List<DataRow> Rows = new List<DataRow>();
}

/// <summary>One row of a result; row["column"] gives the stored value: long for an integer,
/// double for a real, string for text, byte[] for a blob and null for NULL.</summary>
public class DataRow
{
	readonly DataTable table;
	readonly object[] values;

	public DataRow(DataTable table, object[] values)
	{
		this.table = table;
		this.values = values;
	}

	public object this[string column]
	{
		get
		{
			int i = table.Columns.IndexOf(column);
			if (i < 0) i = table.Columns.FindIndex(c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase));
			if (i < 0) throw new ArgumentException("No column named " + column + " in the result");
			return values[i];
		}
	}
}

/// <summary>The kit's exception, thrown for every SQLite error; callers that do not import
/// Mono.Data.SqliteClient catch it by this name.</summary>
public class SqliteException : Mono.Data.SqliteClient.SqliteException
{
	public SqliteException(string message, Exception inner) : base(message, inner) { }
}

namespace Mono.Data.SqliteClient
{
	/// <summary>An SQLite error; InnerException is Microsoft.Data.Sqlite's exception where there is one.</summary>
	public class SqliteException : Exception
	{
		public SqliteException(string message, Exception inner) : base(message, inner) { }
	}
}
