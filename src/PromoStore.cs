/*
 * Keeps promotional offers in a local SQL table and refreshes them from a remote service at most
 * about once a day. The constructor creates the table, clears stored promos if a settings flag
 * asks for it, and then starts a download if a full period has passed since the last recorded
 * download. A download goes through PromoService, and its success and failure callbacks detach
 * themselves and reset the in-progress flag. retrieveCurrent returns one promo whose time window
 * contains the current time. Queries share a lazily opened connection that dispose closes.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class PromoStore
{
	/// <summary>
	/// Length of one refresh period in seconds: 24 * 60 * 60 = 86400. downloadPromosIfDue compares
	/// it against timestamps from timestamp.forDate.
	/// </summary>
	public static readonly int promosDbUpdatePeriod = 24 * 60 * 60;

	/// <summary>
	/// store never sets id, so the database assigns it. startTime and endTime hold numeric
	/// timestamps so that retrieveCurrent can compare them against the current time.
	/// </summary>
	public static string createScript =
		"CREATE TABLE IF NOT EXISTS promos ( " +
		"id INTEGER PRIMARY KEY, " +
		"campaign  TEXT, " +
		"colour TEXT, " +
		"imageJson TEXT, " +
		"link TEXT, " +
		"redirects BOOLEAN, " +
		"startTime INTEGER, " +
		"endTime INTEGER )";

	/// <summary>
	/// Inserts one row. Dates become timestamps, images are saved through ToString and colour as a
	/// hex string. Any exception is logged and swallowed, so the caller cannot tell whether the row
	/// was written.
	/// </summary>
	public virtual void store(Promo promo)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text =
				"INSERT INTO promos (campaign, imageJson,link,redirects,startTime,endTime,colour) VALUES (:campaign, :imageJson,:link,:redirects,:startTime,:endTime,:colour)";
			sqlStatement.parameters[":campaign"] = promo.campaign;
			sqlStatement.parameters[":imageJson"] = promo.images.ToString();
			sqlStatement.parameters[":link"] = promo.link;
			sqlStatement.parameters[":redirects"] = promo.redirects;
			sqlStatement.parameters[":startTime"] = timestamp.forDate(promo.startTime);
			sqlStatement.parameters[":endTime"] = timestamp.forDate(promo.endTime);
			sqlStatement.parameters[":colour"] = STCommon.RGBToHex(promo.colour).ToString();
			sqlStatement.execute();
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

	public virtual Promo retrieveCurrent()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			// Both bounds are inclusive. With now = 1000, a row with startTime 1000 and endTime
			// 1000 matches.
			sqlStatement.text = "SELECT * FROM promos WHERE startTime<=:time1 AND endTime>=:time2";
			sqlStatement.itemClass = typeof(Promo);
			int now = (int)timestamp.forDate(DateTime.UtcNow);
			sqlStatement.parameters[":time1"] = now;
			sqlStatement.parameters[":time2"] = now;
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			// Rows being null counts as an empty result.
			int rowCount = (result.Rows == null) ? 0 : result.Rows.Count;
			if (rowCount == 0)
			{
				return null;
			}
			// With several matching rows one is picked at random, so repeated calls can return
			// different promos.
			if (rowCount == 1)
			{
				return new Promo(result.Rows[0]);
			}
			// Random.Range with int arguments excludes the upper bound, so the index always falls
			// in 0..rowCount-1.
			return new Promo(result.Rows[Random.Range(0, rowCount)]);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		// Reached only after an exception, which gives the same null as having no current promo.
		return null;
	}

	public virtual void clear()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM promos";
			sqlStatement.execute();
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

	/// <summary>
	/// With lastPromosUpdate = 1000 a download starts only once now &gt; 1000 + 86400 = 87400. The
	/// cast to long keeps that sum from wrapping as a uint. After checkAndclearOldPromos stores 0,
	/// any current time is past due, and the download asks for everything since the Unix epoch.
	/// </summary>
	public virtual void downloadPromosIfDue()
	{
		uint lastPromosUpdate = (uint)settingsStore.retrieve("promosDownloaded");
		uint now = timestamp.forDate(DateTime.UtcNow);
		if (now > (long)lastPromosUpdate + promosDbUpdatePeriod)
		{
			downloadPromos(timestamp.unixTimeStampToDateTime(lastPromosUpdate));
		}
	}

	/// <summary>
	/// The in-progress flag stops overlapping requests. Both callbacks remove the listeners added
	/// here, so they do not pile up across finished requests. The PromoService instance is created
	/// once and reused.
	/// </summary>
	private void downloadPromos(DateTime since)
	{
		if (!promosDownloading)
		{
			promosDownloading = true;
			if (promoService == null)
			{
				promoService = new PromoService(this);
			}
			promoService.promosComplete.add(promosUpdated);
			promoService.promosFailed.add(promosUpdateFailed);
			promoService.getPromos(since);
		}
	}

	private void promosUpdated()
	{
		promoService.promosComplete.remove(promosUpdated);
		promoService.promosFailed.remove(promosUpdateFailed);
		// Records the download as 60 seconds earlier than now, so the next due check fires 60
		// seconds before a full period has passed.
		settingsStore.store("promosDownloaded", timestamp.forDate(DateTime.UtcNow) - 60);
		promosDownloading = false;
	}

	/// <summary>
	/// Leaves promosDownloaded unchanged, so the next due check retries from the same since date.
	/// </summary>
	private void promosUpdateFailed()
	{
		promoService.promosComplete.remove(promosUpdated);
		promoService.promosFailed.remove(promosUpdateFailed);
		promosDownloading = false;
	}

	/// <summary>
	/// settingsStore must be assigned before init, because checkAndclearOldPromos reads it. init
	/// must run before downloadPromosIfDue so the table exists and any reset of promosDownloaded is
	/// seen by the due check.
	/// </summary>
	public PromoStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		init();
		downloadPromosIfDue();
	}

	/// <summary>
	/// Sets databasePath, which the connection property uses later. The create script runs on a
	/// temporary connection that is closed straight away. The clear check runs even if table
	/// creation threw.
	/// </summary>
	private void init()
	{
		try
		{
			databasePath = STCommon.connectionString + "settings.db";
			SQLConnection sqlConnection = new SQLConnection();
			sqlConnection.open(databasePath);
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = sqlConnection;
			sqlStatement.text = createScript;
			sqlStatement.execute();
			sqlConnection.close();
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		checkAndclearOldPromos();
	}

	/// <summary>
	/// When the flag is 1, deletes all promos, resets the flag and sets the download time to 0.
	/// That forces a full download in the due check the constructor runs next.
	/// </summary>
	private void checkAndclearOldPromos()
	{
		if (settingsStore.retrieve("shouldClearOldPromos") == 1)
		{
			clear();
			settingsStore.store("shouldClearOldPromos", 0);
			settingsStore.store("promosDownloaded", 0);
		}
	}

	/// <summary>
	/// After dispose, the next use of connection opens a new one.
	/// </summary>
	public virtual void dispose()
	{
		if (_connection != null)
		{
			_connection.close();
			_connection = null;
		}
	}

	/// <summary>
	/// Opens a connection on first use. It also reopens when the cached wrapper's inner connection
	/// is null.
	/// </summary>
	public virtual SQLConnection connection
	{
		get
		{
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}

	private SQLConnection _connection;

	private PromoService promoService;

	private SettingsStore settingsStore;

	private string databasePath;

	private bool promosDownloading;
}
