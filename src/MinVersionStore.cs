using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The lowest app versions the server allows for each part of the game (key "tour", "training",
/// "live"), kept in settings.db. A part with no minimum is open. They are fetched anew from the
/// server (MinVersionService) each time the store is made.
/// </summary>
[Serializable]
public class MinVersionStore
{
	private SettingsStore settingsStore;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.settingsDb);

	private MinVersionService service;

	public MinVersionStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		db.query("CREATE TABLE IF NOT EXISTS minVersions ( id TEXT PRIMARY KEY, version TEXT )");
		service = new MinVersionService(this);
		service.getMinVersionDetails();
	}

	public virtual void clear()
	{
		db.query("DELETE FROM minVersions");
	}

	public virtual void store(string id, string version)
	{
		db.query("REPLACE INTO minVersions (id, version) VALUES (:id, :version)", ":id", id, ":version", version);
	}

	public virtual string retrieve(string id)
	{
		DataTable table = db.query("SELECT version FROM minVersions WHERE id = :id", ":id", id);
		return (table.Rows.Count == 0) ? null : DBScript.toStr(table.Rows[0]["version"]);
	}

	/// <summary>
	/// Whether this app's version (Application.version) is at least the minimum stored for id.
	/// </summary>
	public virtual bool isEnabled(string id)
	{
		string minimum = retrieve(id);
		return string.IsNullOrEmpty(minimum) || compareVersions(Application.version, minimum) >= 0;
	}

	public virtual bool isTourModeEnabled
	{
		get { return isEnabled("tour"); }
	}

	public virtual bool isPracticeModeEnabled
	{
		get { return isEnabled("training"); }
	}

	/// <summary>
	/// Compares dotted versions part by part as numbers ("2.10" is above "2.9").
	/// </summary>
	public static int compareVersions(string a, string b)
	{
		string[] pa = a.Split('.');
		string[] pb = b.Split('.');
		for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
		{
			int x = 0;
			int y = 0;
			if (i < pa.Length)
				int.TryParse(pa[i], out x);
			if (i < pb.Length)
				int.TryParse(pb[i], out y);
			if (x != y)
				return x.CompareTo(y);
		}
		return 0;
	}

	public virtual void dispose()
	{
		service.dispose();
		db.close();
	}
}
