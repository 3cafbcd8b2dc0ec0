/*
 * Answers game settings, items, coach tiers and coach messages from a local SQLite copy of
 * config.db, and replaces that copy from the static config domain when the last fetch is over a
 * day old. Every read goes through query, so any SQL failure gives the same empty result as a
 * missing row. The download runs through one Downloader at a time; its completion handlers unhook
 * it, set or leave the "configDownloaded" timestamp that decides the next fetch, and close the
 * database before overwriting its file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's configuration from config.db (bundled, refreshed from the server once a day):
/// numeric and text values by key, the racquets, shoes and clothes on sale, the coach tiers and
/// the coach messages.
/// </summary>
[Serializable]
public class ConfigStore
{
	public enum IdType
	{
		Racquet,
		Shoe,
		Clothe
	}

	/// <summary>
	/// Seconds in one day: the minimum gap between two fetches.
	/// </summary>
	[NonSerialized]
	private static readonly int configDbUpdatePeriod = 86400;

	private StoreManager storeManager;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.configDb);

	/// <summary>
	/// Non-null only while a fetch is running; it blocks a second fetch from starting.
	/// </summary>
	private Downloader downloader;

	public ConfigStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		// Installs the bundled database on first run, so queries have a file to open.
		if (!File.Exists(databasePath))
			DBScript.DBCopy(StoreConfig.configDb);
	}

	private string databasePath
	{
		get { return STCommon.connectionString + StoreConfig.configDb; }
	}

	private DataTable query(string sql, params object[] nameValues)
	{
		try
		{
			return db.query(sql, nameValues);
		}
		catch (SqliteException e)
		{
			Debug.LogError(e);
			// An empty table makes callers return 0, null or an empty list instead of throwing.
			return new DataTable();
		}
	}

	/// <summary>
	/// The numeric value of key, 0 when there is none.
	/// </summary>
	public virtual double retrieve(string key)
	{
		DataTable table = query("SELECT value FROM config WHERE id = :id", ":id", key);
		// A stored 0 and a missing key both give 0.
		return (table.Rows.Count == 0) ? 0 : DBScript.toDouble(table.Rows[0]["value"]);
	}

	/// <summary>
	/// The text value of key, null when there is none.
	/// </summary>
	public virtual string retrieveString(string key)
	{
		DataTable table = query("SELECT value FROM textConfig WHERE id = :id", ":id", key);
		return (table.Rows.Count == 0) ? null : DBScript.toStr(table.Rows[0]["value"]);
	}

	public virtual Racquet retrieveRacquet(string id)
	{
		DataTable table = query("SELECT * FROM racquets WHERE id = :id", ":id", id);
		return (table.Rows.Count == 0) ? null : new Racquet(new RacquetData(table.Rows[0]));
	}

	public virtual List<Racquet> retrieveAllRacquets()
	{
		List<Racquet> list = new List<Racquet>();
		foreach (DataRow row in query("SELECT * FROM racquets ORDER BY position").Rows)
			list.Add(new Racquet(new RacquetData(row)));
		return list;
	}

	public virtual Shoe retrieveShoe(string id)
	{
		DataTable table = query("SELECT * FROM shoes WHERE id = :id", ":id", id);
		return (table.Rows.Count == 0) ? null : new Shoe(new ShoeData(table.Rows[0]));
	}

	public virtual List<Shoe> retrieveAllShoes()
	{
		List<Shoe> list = new List<Shoe>();
		foreach (DataRow row in query("SELECT * FROM shoes ORDER BY position").Rows)
			list.Add(new Shoe(new ShoeData(row)));
		return list;
	}

	public virtual Clothes retrieveClothes(string id)
	{
		DataTable table = query("SELECT * FROM clothes WHERE id = :id", ":id", id);
		return (table.Rows.Count == 0) ? null : new Clothes(table.Rows[0]);
	}

	public virtual List<Clothes> retrieveAllClothes()
	{
		List<Clothes> list = new List<Clothes>();
		foreach (DataRow row in query("SELECT * FROM clothes ORDER BY position").Rows)
			list.Add(new Clothes(row));
		return list;
	}

	public virtual List<string> retrieveAllIds(IdType type)
	{
		// Any type other than Racquet or Shoe reads the clothes table; the name comes only from
		// these fixed strings.
		string table = (type == IdType.Racquet) ? "racquets" : (type == IdType.Shoe) ? "shoes" : "clothes";
		List<string> ids = new List<string>();
		foreach (DataRow row in query("SELECT id FROM " + table + " ORDER BY position").Rows)
			ids.Add(DBScript.toStr(row["id"]));
		return ids;
	}

	public virtual Coach retrieveCoachByTier(string tier)
	{
		DataTable table = query("SELECT * FROM coaches WHERE tier = :tier", ":tier", tier);
		return (table.Rows.Count == 0) ? null : new Coach(table.Rows[0]);
	}

	/// <summary>
	/// The coach message "Coach_message_N", or null.
	/// </summary>
	public virtual CoachMessage retrieveCoachMessageByMessageId(string messageId)
	{
		DataTable table = query("SELECT * FROM coachMessages WHERE messageId = :messageId", ":messageId", messageId);
		return (table.Rows.Count == 0) ? null : new CoachMessage(table.Rows[0]);
	}

	/// <summary>
	/// Fetches config.db when the last fetch is more than a day old.
	/// </summary>
	public virtual void downloadConfigDatabaseIfDue()
	{
		uint last = (uint)storeManager.settingsStore.retrieve("configDownloaded");
		// Example: last = 1000 skips the fetch while now <= 87400 and starts it from 87401.
		if (downloader != null || timestamp.now() <= (long)last + configDbUpdatePeriod)
			return;
		downloader = new Downloader();
		downloader.complete.add(new Action<byte[]>(finishDownload));
		downloader.notChanged.add(new Action(downloadNotChanged));
		downloader.failed.add(new Action(downloadFailed));
		// Writes to a "temp." file beside the live one; when no time is stored, DateTime.MinValue
		// is passed as the last fetch time.
		downloader.download(AppConfig.staticConfigsDomain() + StoreConfig.configDb, STCommon.connectionString + "temp." + StoreConfig.configDb,
			(last == 0) ? DateTime.MinValue : timestamp.unixTimeStampToDateTime(last), true);
	}

	private void removeDownloadListeners()
	{
		downloader.complete.remove(new Action<byte[]>(finishDownload));
		downloader.notChanged.remove(new Action(downloadNotChanged));
		downloader.failed.remove(new Action(downloadFailed));
		// Clearing the downloader lets the next due check start a new fetch.
		downloader = null;
	}

	/// <summary>
	/// A download that passes the integrity check replaces config.db; a bad one is dropped.
	/// </summary>
	private void finishDownload(byte[] bytes)
	{
		// Read before removeDownloadListeners, which nulls the downloader.
		string temp = downloader.file;
		removeDownloadListeners();
		if (!STUtils.IsDatabaseIntegrityOk(temp))
		{
			// The timestamp is not updated, so the next due check fetches again.
			File.Delete(temp);
			return;
		}
		// The connection is closed before File.Copy overwrites the database file.
		dispose();
		File.Copy(temp, databasePath, true);
		File.Delete(temp);
		storeManager.settingsStore.store("configDownloaded", timestamp.now());
	}

	private void downloadNotChanged()
	{
		removeDownloadListeners();
		// An unchanged file still counts as a fetch, so the next one waits a full day.
		storeManager.settingsStore.store("configDownloaded", timestamp.now());
	}

	private void downloadFailed()
	{
		// No timestamp is stored, so the next due check retries.
		removeDownloadListeners();
	}

	/// <summary>
	/// Puts the bundled config.db back and makes the next download due.
	/// </summary>
	public virtual void clearLocalFiles()
	{
		dispose();
		try
		{
			File.Delete(databasePath);
		}
		catch (Exception e)
		{
			// A failed delete is only logged; the bundled copy is still written over it.
			Debug.LogError("Exception trying to delete config file: " + e);
		}
		DBScript.DBCopy(StoreConfig.configDb);
		// A timestamp of 0 makes the next due check start a fetch.
		storeManager.settingsStore.store("configDownloaded", 0);
	}

	public virtual void dispose()
	{
		db.close();
	}
}
