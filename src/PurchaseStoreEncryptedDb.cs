using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Keeps purchases, counters (energy drinks, tokens, wild cards), the user segment and the paid
/// tour record in data.db, each value encrypted under the player's id (EncryptionHelper). Values
/// that do not decrypt read as absent, after EncryptionHelper has raised DecryptionFailed.
/// When the player id changes, removeOldPurchases reads everything under the old id, and after the
/// id is set storePurchases, reEncryptEnergyDrink and reEncryptTourRecord write it under the new.
/// </summary>
[Serializable]
public class PurchaseStoreEncryptedDb : PurchaseStore
{
	private const string userSegmentKey = "userSegment";

	private ConfigStore configStore;

	private string databasePath;

	private List<string> oldPurchases;

	private Dictionary<string, string> oldSettings;

	private string oldTourRecord;

	public PurchaseStoreEncryptedDb(ConfigStore configStore)
	{
		this.configStore = configStore;
		databasePath = STCommon.connectionString + StoreConfig.purchaseDb;
		run("CREATE TABLE IF NOT EXISTS purchases ( data TEXT )", null);
		run("CREATE TABLE IF NOT EXISTS settings ( id TEXT PRIMARY KEY, value TEXT )", null);
		run("CREATE TABLE IF NOT EXISTS tourRecord ( id INTEGER PRIMARY KEY, data TEXT )", null);
	}

	private DataTable run(string sql, Hashtable parameters)
	{
		SQLConnection connection = new SQLConnection();
		connection.open(databasePath);
		try
		{
			SQLStatement statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = sql;
			if (parameters != null)
				statement.parameters = parameters;
			statement.execute();
			return statement.getResult();
		}
		finally
		{
			connection.close();
		}
	}

	/// <summary>
	/// Each stored purchase row with its decrypted product id (null where it does not decrypt).
	/// </summary>
	private List<KeyValuePair<string, string>> purchaseRows()
	{
		List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
		foreach (DataRow row in run("SELECT data FROM purchases", null).Rows)
		{
			string data = (string)row["data"];
			rows.Add(new KeyValuePair<string, string>(data, EncryptionHelper.Decrypt(data)));
		}
		return rows;
	}

	private List<string> purchases()
	{
		List<string> ids = new List<string>();
		foreach (KeyValuePair<string, string> row in purchaseRows())
		{
			if (row.Value != null)
				ids.Add(row.Value);
		}
		return ids;
	}

	public virtual void purchase(string id)
	{
		if (!isPurchased(id))
			run("INSERT INTO purchases (data) VALUES (:data)", new Hashtable { { ":data", EncryptionHelper.Encrypt(id) } });
	}

	/// <summary>
	/// Removes the purchase and the setting of that id.
	/// </summary>
	public virtual void remove(string id)
	{
		foreach (KeyValuePair<string, string> row in purchaseRows())
		{
			if (row.Value == id)
				run("DELETE FROM purchases WHERE data = :data", new Hashtable { { ":data", row.Key } });
		}
		run("DELETE FROM settings WHERE id = :id", new Hashtable { { ":id", id } });
	}

	public virtual bool isPurchased(string id)
	{
		return purchases().Contains(id);
	}

	/// <summary>
	/// True while exactly one item has been bought.
	/// </summary>
	public virtual object isFirstPurchaseMade
	{
		[DuckTyped]
		get { return purchases().Count == 1; }
	}

	public virtual object purchaseMade
	{
		[DuckTyped]
		get { return purchases().Count > 0; }
	}

	public virtual void resetAllPurchases()
	{
		run("DELETE FROM purchases", null);
	}

	private string retrieveText(string id)
	{
		DataTable table = run("SELECT value FROM settings WHERE id = :id", new Hashtable { { ":id", id } });
		return (table.Rows.Count == 0) ? null : EncryptionHelper.Decrypt((string)table.Rows[0]["value"]);
	}

	private void storeText(string id, string value)
	{
		run("REPLACE INTO settings (id, value) VALUES (:id, :value)", new Hashtable { { ":id", id }, { ":value", EncryptionHelper.Encrypt(value) } });
	}

	/// <summary>
	/// 0 when nothing is stored for id.
	/// </summary>
	public virtual double retrieveSetting(string id)
	{
		string text = retrieveText(id);
		return (text == null) ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
	}

	public virtual void storeSetting(string id, double value)
	{
		storeText(id, value.ToString("R", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The saved segment ("Paid" once a bought product is known), "Free" before.
	/// </summary>
	public virtual object userSegment
	{
		[DuckTyped]
		get { return retrieveText(userSegmentKey) ?? "Free"; }
	}

	public virtual void saveUserSegment(string segment)
	{
		storeText(userSegmentKey, segment);
	}

	/// <summary>
	/// The tour the player has paid to enter, or null.
	/// </summary>
	public virtual TourRecord retrieveTourRecord()
	{
		DataTable table = run("SELECT data FROM tourRecord WHERE id = 1", null);
		if (table.Rows.Count == 0)
			return null;
		return parseTourRecord(EncryptionHelper.Decrypt((string)table.Rows[0]["data"]));
	}

	public virtual void storeTourRecord(TourRecord record)
	{
		if (record == null)
		{
			run("DELETE FROM tourRecord", null);
			return;
		}
		storeTourRecordText(record.tournamentId + "\n" + record.seasonId);
	}

	private void storeTourRecordText(string text)
	{
		run("REPLACE INTO tourRecord (id, data) VALUES (1, :data)", new Hashtable { { ":data", EncryptionHelper.Encrypt(text) } });
	}

	private static TourRecord parseTourRecord(string text)
	{
		if (text == null)
			return null;
		string[] parts = text.Split('\n');
		return new TourRecord(parts[0], (parts.Length > 1) ? parts[1] : string.Empty);
	}

	/// <summary>
	/// Reads the purchases, settings and tour record under the current (old) id and deletes the
	/// stored purchases; the rest is overwritten by the re-encrypt calls.
	/// </summary>
	public virtual void removeOldPurchases()
	{
		oldPurchases = purchases();
		oldSettings = new Dictionary<string, string>();
		foreach (DataRow row in run("SELECT id, value FROM settings", null).Rows)
		{
			string value = EncryptionHelper.Decrypt((string)row["value"]);
			if (value != null)
				oldSettings[(string)row["id"]] = value;
		}
		DataTable table = run("SELECT data FROM tourRecord WHERE id = 1", null);
		oldTourRecord = (table.Rows.Count == 0) ? null : EncryptionHelper.Decrypt((string)table.Rows[0]["data"]);
		run("DELETE FROM purchases", null);
	}

	public virtual void storePurchases()
	{
		if (oldPurchases == null)
			return;
		foreach (string id in oldPurchases)
			purchase(id);
		oldPurchases = null;
	}

	/// <summary>
	/// Writes the energy drink count, with the other counters and the segment read with it, under
	/// the current id.
	/// </summary>
	public virtual void reEncryptEnergyDrink()
	{
		if (oldSettings == null)
			return;
		run("DELETE FROM settings", null);
		foreach (KeyValuePair<string, string> setting in oldSettings)
			storeText(setting.Key, setting.Value);
		oldSettings = null;
	}

	public virtual void reEncryptTourRecord()
	{
		run("DELETE FROM tourRecord", null);
		if (oldTourRecord != null)
			storeTourRecordText(oldTourRecord);
		oldTourRecord = null;
	}
}
