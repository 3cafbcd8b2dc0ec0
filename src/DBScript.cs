using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the bundled databases. Each ships as SQL text in StreamingAssets (NAME.sql for the
/// database NAME, e.g. players.db.sql); DBCopy runs that script into a new file in the data
/// folder. Also reads DataRow values the way the stores need them.
/// </summary>
[Serializable]
public class DBScript
{
	/// <summary>
	/// Makes the data folder and builds every bundled database that is not there yet.
	/// </summary>
	public virtual void init()
	{
		Directory.CreateDirectory(STCommon.connectionString);
		if (!Directory.Exists(Application.streamingAssetsPath))
		{
			Debug.LogError("No bundled data at " + Application.streamingAssetsPath);
			return;
		}
		foreach (string script in Directory.GetFiles(Application.streamingAssetsPath, "*.db.sql"))
		{
			string name = Path.GetFileNameWithoutExtension(script);
			if (!File.Exists(STCommon.connectionString + name))
			{
				DBCopy(name);
			}
		}
	}

	/// <summary>
	/// Replaces the database name in the data folder by one built from its bundled script. The
	/// script runs into a temporary file first, so a failure leaves no half-built database.
	/// </summary>
	public static void DBCopy(string name)
	{
		string script = Path.Combine(Application.streamingAssetsPath, name + ".sql");
		if (!File.Exists(script))
		{
			Debug.LogError("No bundled script for " + name);
			return;
		}
		Directory.CreateDirectory(STCommon.connectionString);
		string target = STCommon.connectionString + name;
		string temp = target + ".building";
		if (File.Exists(temp))
			File.Delete(temp);
		SqliteDatabase db = new SqliteDatabase(temp);
		try
		{
			// One transaction: a commit a statement makes the build take seconds.
			db.ExecuteNonQuery("BEGIN;\n" + File.ReadAllText(script) + "\nCOMMIT;");
		}
		finally
		{
			db.Close();
		}
		File.Copy(temp, target, true);
		File.Delete(temp);
		Debug.Log("Database built from bundled script: " + name);
	}

	public static string toStr(object value)
	{
		return (value == null) ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static double toDouble(object value)
	{
		if (value == null || value is DBNull)
			return 0;
		if (value is string)
		{
			double d;
			return double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
		}
		return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static int toInt(object value)
	{
		return (int)Math.Round(toDouble(value));
	}

	public static bool toBool(object value)
	{
		if (value is bool)
			return (bool)value;
		if (value is string && bool.TryParse((string)value, out bool b))
			return b;
		return toDouble(value) != 0;
	}
}
