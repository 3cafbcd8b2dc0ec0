/*
 * Reads players and matches from a local SQLite file and keeps that file replaced by a newer
 * downloaded copy. The constructor only fixes the file path, copying a bundled file through
 * DBScript.DBCopy when none exists. The connection then opens on the first query, and dispose
 * closes it so the next query reopens the current file. downloadPlayersIfDue compares a stored
 * "playersDownloaded" stamp with a one-day period and starts a Downloader that writes to a temp
 * file. Its three callbacks detach themselves, swap in the temp file if it checks out, and update
 * the stamp. Query methods double single quotes in the values they embed, map rows through
 * MatchStoreItem into MatchConfig, and return null both for no rows and for a logged
 * SqliteException.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable()]
public class PlayersStore : System.Object
{
	/// <summary>
	/// The download in progress; set in downloadPlayersIfDue and cleared by removeDownloadListeners
	/// once any of its three callbacks fires.
	/// </summary>
	private Downloader downloader;

	/// <summary>
	/// Holds the "playersDownloaded" stamp, which decides when a download is due and is rewritten
	/// after a successful replace or a not-changed reply.
	/// </summary>
	private SettingsStore settingsStore;

	/// <summary>
	/// Set by initPlayersDB and opened by the connection getter, so initPlayersDB has to run before
	/// the first query; the constructor does this.
	/// </summary>
	private string databasePath;

	/// <summary>
	/// Seconds that must pass after the stored stamp before another download starts; 86400 seconds
	/// is 24 hours.
	/// </summary>
	[NonSerialized()]
	private static readonly int playersDbUpdatePeriod = 86400;

	[NonSerialized()]
	private static readonly int configDbUpdatePeriod = 86400;

	private Dictionary<string, ShoeData> shoeDataDictionary;

	private Dictionary<string, RacquetData> racquetDataDictionary;

	/// <summary>
	/// Backing field for connection; null means closed, and the getter opens a new connection
	/// whenever it finds null.
	/// </summary>
	private SqliteDatabase _connection;

	/// <summary>
	/// Doubles every single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
	/// becomes O''Neil; a null value is returned as null.
	/// </summary>
	private static string escapeSql(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	/// <summary>
	/// Builds a PlayerConfig from the first matching row of players. Returns null when no row
	/// matches or when a SqliteException is thrown and logged through GAManager; other exception
	/// types reach the caller.
	/// </summary>
	public virtual PlayerConfig retrievePlayer(string id)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM players WHERE id='", escapeSql(id)), "'"));
			if (table.Rows == null || table.Rows.Count == 0)
			{
				return null;
			}
			
			return new PlayerConfig(table.Rows[0]);
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}	
		return null;
	}

	/// <summary>
	/// Turns the first matches row with this id into a MatchConfig. The player side comes from the
	/// account store's playerAccount and is flagged user controlled. The opponent comes from
	/// retrievePlayer, so it is null when opponentId has no players row. Returns null for no row or
	/// a SqliteException.
	/// </summary>
	public virtual MatchConfig retrieveMatch(string id)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE id='", escapeSql(id)), "'"));
			if (table.Rows == null || table.Rows.Count == 0)
			{
				return null;
			}
			MatchStoreItem matchStoreItem = new MatchStoreItem(table.Rows[0]);
			MatchConfig matchConfig = new MatchConfig();
			matchConfig.id = matchStoreItem.id;
			matchConfig.gameMode = matchStoreItem.gameMode;
			matchConfig.gameLevel = matchStoreItem.level;
			matchConfig.matchIdIfLose = matchStoreItem.matchIdIfLose;
			matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
			matchConfig.player = App.Instance().storeManager.accountStore.playerAccount.toPlayerConfig();
			matchConfig.player.userControlled = true;
			matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
			matchConfig.numberOfSets = matchStoreItem.numberOfSets;
			matchConfig.runSpeed = matchStoreItem.runSpeed;
			matchConfig.serveSpeed = matchStoreItem.serveSpeed;
			matchConfig.smashSpeed = matchStoreItem.smashSpeed;
			matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
			matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
			matchConfig.followThroughTime = matchStoreItem.followThroughTime;
			matchConfig.reactionTime = matchStoreItem.reactionTime;
			matchConfig.accuracy = matchStoreItem.accuracy;
			matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
			return matchConfig;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}	
		return null;
	}

	/// <summary>
	/// Returns every match of the mode in ascending level order, or null rather than an empty list
	/// when none exist. For each row the player side comes from isLoggedIn().toPlayerConfig, given
	/// the players row for that match's playerId.
	/// </summary>
	public virtual List<MatchConfig> retrieveMode(string gameMode)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE gameMode='", escapeSql(gameMode)), "' ORDER BY level"));
			// A null Rows collection counts as zero rows, so it also gives null.
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			List<MatchConfig> list = new List<MatchConfig>();
			for (int i = 0; i < rowCount; i++)
			{
				MatchStoreItem matchStoreItem = new MatchStoreItem(table.Rows[i]);
				MatchConfig matchConfig = new MatchConfig();
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				matchConfig.matchIdIfLose = matchStoreItem.matchIdIfLose;
				matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
				matchConfig.player = App.Instance().storeManager.accountStore.isLoggedIn().toPlayerConfig(retrievePlayer(matchStoreItem.playerId));
				matchConfig.player.userControlled = true;
				matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				list.Add(matchConfig);
			}
			return list;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}
		return null;
	}

	
	/// <summary>
	/// Same mapping as retrieveMode, but limited to rows whose playerId equals player. The player
	/// side is taken from accountStore.retrievePlayer() on every row instead of from the row's
	/// playerId.
	/// </summary>
	public virtual List<MatchConfig> retrieveModePlayer(string gameMode, string player)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE gameMode='", escapeSql(gameMode)), "' AND playerId = '"), escapeSql(player)), "' ORDER BY level"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			List<MatchConfig> list = new List<MatchConfig>();
			for (int i = 0; i < rowCount; i++)
			{
				MatchStoreItem matchStoreItem = new MatchStoreItem(table.Rows[i]);
				MatchConfig matchConfig = new MatchConfig();
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				matchConfig.matchIdIfLose = matchStoreItem.matchIdIfLose;
				matchConfig.venue = Venues.getVenue(matchStoreItem.venueId);
				matchConfig.player = App.Instance().storeManager.accountStore.retrievePlayer().toPlayerConfig();
				matchConfig.player.userControlled = true;
				matchConfig.opponent = retrievePlayer(matchStoreItem.opponentId);
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				list.Add(matchConfig);
			}
			return list;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}
		return null;
	}

	
	/// <summary>
	/// Sums one column over the matches of this mode and player. attributeName goes into the SQL
	/// unquoted and unescaped, so it must be a column name of matches. Any exception is logged to
	/// the Unity console and GAManager, and 0 is returned, as it is for an empty result.
	/// </summary>
	public virtual double retrieveSumOfEnhancedAttributes(string attributeName, string gameMode, string player)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT sum(", attributeName), ") as attributeSum FROM matches WHERE gameMode = '"), escapeSql(gameMode)), "' AND playerId = '"), escapeSql(player)), "'"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return  0;
			}
			// The sum is unboxed as a float and then widened to the double return type.
			return RuntimeServices.UnboxSingle(table.Rows[0]["attributeSum"]);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			GAManager.logError(e.ToString());
		}
		return  0;
	}

	/// <summary>
	/// Like retrieveModePlayer, but venue, player and opponent are left unset, so no account or
	/// players lookups run for each row.
	/// </summary>
	public virtual List<MatchConfig> retrievePartialMatch(string gameMode, string player)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE gameMode='", escapeSql(gameMode)), "' AND playerId = '"), escapeSql(player)), "' ORDER BY level"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			List<MatchConfig> list = new List<MatchConfig>();
			for (int i = 0; i < rowCount; i++)
			{
				MatchStoreItem matchStoreItem = new MatchStoreItem(table.Rows[i]);
				MatchConfig matchConfig = new MatchConfig();
				matchConfig.id = matchStoreItem.id;
				matchConfig.gameMode = matchStoreItem.gameMode;
				matchConfig.gameLevel = matchStoreItem.level;
				matchConfig.matchIdIfLose = matchStoreItem.matchIdIfLose;
				matchConfig.numberOfSets = matchStoreItem.numberOfSets;
				matchConfig.runSpeed = matchStoreItem.runSpeed;
				matchConfig.serveSpeed = matchStoreItem.serveSpeed;
				matchConfig.smashSpeed = matchStoreItem.smashSpeed;
				matchConfig.forehandSpeed = matchStoreItem.forehandSpeed;
				matchConfig.backhandSpeed = matchStoreItem.backhandSpeed;
				matchConfig.followThroughTime = matchStoreItem.followThroughTime;
				matchConfig.reactionTime = matchStoreItem.reactionTime;
				matchConfig.accuracy = matchStoreItem.accuracy;
				matchConfig.netApproachProbability = matchStoreItem.netApproachProbability;
				list.Add(matchConfig);
			}
			return list;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}	
		return null;
	}

	/// <summary>
	/// Gives the ids of this mode's and player's matches with level 7 or lower as keys, each mapped
	/// to true. A repeated id would make Dictionary.Add throw an ArgumentException, which the
	/// SqliteException catch does not handle.
	/// </summary>
	public virtual Dictionary<string, bool> retrieveInitialMatchIds(string gameMode, string player)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE gameMode='", escapeSql(gameMode)), "' AND playerId = '"), escapeSql(player)), "' AND level<=7 ORDER BY level"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
			for (int i = 0; i < rowCount; i++)
			{
				dictionary.Add(((string)table.Rows[i]["id"]), true);
			}
			return dictionary;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}
		return null;
	}

	
	/// <summary>
	/// Ids of the mode's and player's matches, ordered by the position column instead of level.
	/// </summary>
	public virtual List<string> retrieveAttributeEnhacingMatcheslist(string gameMode, string player)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SELECT * FROM matches WHERE gameMode='", escapeSql(gameMode)), "' AND playerId = '"), escapeSql(player)), "' ORDER BY position"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			List<string> list = new List<string>();
			for (int i = 0; i < rowCount; i++)
			{
				list.Add(((string)table.Rows[i]["id"]));
			}
			return list;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}
		return null;
	}

	/// <summary>
	/// Does no network work and opens no connection; it only records the settings store and makes
	/// sure the database file exists.
	/// </summary>
	public PlayersStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		this.initPlayersDB();
	}

	/// <summary>
	/// Starts a download only when more than playersDbUpdatePeriod seconds have passed since the
	/// stored stamp. It downloads to temp.players.db under STCommon.connectionString and passes the
	/// last download time as a DateTime.
	/// </summary>
	public virtual void downloadPlayersIfDue()
	{
		uint lastDownload = (uint)this.settingsStore.retrieve("playersDownloaded");
		uint now = timestamp.forDate(DateTime.UtcNow);
		// Example: stamp 1000 and period 86400 give a threshold of 87400, so now = 87401 downloads
		// and now = 87400 does not.
		if (now > ((long)((int)lastDownload + PlayersStore.playersDbUpdatePeriod)))
		{
			DateTime dateToDownloadFrom = timestamp.unixTimeStampToDateTime(lastDownload);
			this.downloader = new Downloader();
			// Each of these handlers calls removeDownloadListeners first, so the Downloader is
			// dropped whichever outcome arrives.
			this.downloader.complete.add(new CompilerGenerated.BytesCallable(this.finishDownload));
			this.downloader.notChanged.add(new CompilerGenerated.VoidCallable(this.downloadNotChanged));
			this.downloader.failed.add(new CompilerGenerated.VoidCallable(this.downloadFailed));
			this.downloader.download(RuntimeServices.op_Addition(AppConfig.staticConfigsDomain(), "players.db?q=1399468450"), RuntimeServices.op_Addition(RuntimeServices.op_Addition(STCommon.connectionString, "temp."), "players.db"), dateToDownloadFrom, true);
		}
	}

	/// <summary>
	/// Closes the connection before deleting players.db. A failed delete is logged and the method
	/// carries on. It then writes a fixed stamp, restores the bundled file through initPlayersDB if
	/// the file is gone, and lets downloadPlayersIfDue compare that stamp with the current time.
	/// </summary>
	public virtual void clearLocalFiles()
	{
		Debug.Log(RuntimeServices.op_Addition("Deleting old database file: ", "players.db"));
		this.dispose();
		try
		{
			File.Delete(RuntimeServices.op_Addition(STCommon.connectionString, "players.db"));
		}
		catch (Exception)
		{
			Debug.LogError(RuntimeServices.op_Addition("Exception trying to delete players file: ", "players.db"));
		}
		this.settingsStore.store("playersDownloaded", 1466689599.0);
		this.initPlayersDB();
		this.downloadPlayersIfDue();
	}

	/// <summary>
	/// Detaches the same three methods that downloadPlayersIfDue attached and drops the Downloader,
	/// so the next due check builds a new one.
	/// </summary>
	private void removeDownloadListeners()
	{
		this.downloader.complete.remove(new CompilerGenerated.BytesCallable(this.finishDownload));
		this.downloader.notChanged.remove(new CompilerGenerated.VoidCallable(this.downloadNotChanged));
		this.downloader.failed.remove(new CompilerGenerated.VoidCallable(this.downloadFailed));
		this.downloader = null;
	}

	/// <summary>
	/// Works only from the temp file on disk; the bytes argument is not read. A temp file that
	/// fails STUtils.IsDatabaseIntegrityOk is deleted, and players.db and the stamp stay as they
	/// were, so the next due check downloads again.
	/// </summary>
	private void finishDownload(byte[] bytes)
	{
		this.removeDownloadListeners();
		string tempFile = RuntimeServices.op_Addition(RuntimeServices.op_Addition(STCommon.connectionString, "temp."), "players.db");
		if (!STUtils.IsDatabaseIntegrityOk(tempFile))
		{
			try
			{
				File.Delete(tempFile);
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}
		}
		else
		{
			string dbFile = RuntimeServices.op_Addition(STCommon.connectionString, "players.db");
			try
			{
				// Overwrites players.db with the temp copy and then deletes the temp file.
				File.Copy(tempFile, dbFile, true);
				File.Delete(tempFile);
				Debug.Log("Players table downloaded and copied.");
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
				GAManager.logError(ex.ToString());
				// The stamp is left as it was, so the next check tries again.
				return;
			}
			// Closing and reinitialising makes the next query open the replaced file instead of
			// keeping the old connection.
			this.dispose();
			this.initPlayersDB();
			// Stores now minus 60 seconds. For example, now = 200000 stores 199940, so the next
			// download becomes due once now passes 286340.
			this.settingsStore.store("playersDownloaded", timestamp.forDate(DateTime.UtcNow) - 60.0);
		}
	}

	/// <summary>
	/// Records a fresh stamp, as a replaced download does, so the next download waits a full period
	/// and players.db is left untouched.
	/// </summary>
	private void downloadNotChanged()
	{
		this.removeDownloadListeners();
		this.settingsStore.store("playersDownloaded", timestamp.forDate(DateTime.UtcNow) - 60.0);
	}

	/// <summary>
	/// Leaves the stamp unchanged, so the next downloadPlayersIfDue call finds the download still
	/// due and tries again.
	/// </summary>
	private void downloadFailed()
	{
		this.removeDownloadListeners();
	}

	/// <summary>
	/// Sets databasePath, and copies the bundled players.db in with DBScript.DBCopy only when no
	/// file is at that path; an existing file is never overwritten here.
	/// </summary>
	private void initPlayersDB()
	{
		try
		{
			this.databasePath = RuntimeServices.op_Addition(STCommon.connectionString, "players.db");
			if (!File.Exists(this.databasePath))
			{
				DBScript.DBCopy("players.db");
			}
		}
		catch (SqliteException e)
		{
			Debug.LogError(e);
			GAManager.logError(e.ToString());
		}
	}

	/// <summary>
	/// Opens a SqliteDatabase at databasePath on first access and reuses it until dispose nulls the
	/// field. The setter stores the value as given.
	/// </summary>
	public virtual SqliteDatabase connection
	{
		get
		{
			if (RuntimeServices.EqualityOperator(this._connection, null))
			{
				this._connection = new SqliteDatabase();
				this._connection.Open(databasePath);
			}
			return _connection;
		}
		set { this._connection = value; }
	}

	/// <summary>
	/// Closes and forgets the connection; when already null, the call does nothing.
	/// </summary>
	public virtual void dispose()
	{
		if (this._connection != null)
		{
			this._connection.Close();
			this._connection = null;
		}
	}

	
	/// <summary>
	/// Returns ids of tutorial matches whose level is at least that of matchId. If matchId has no
	/// row, the subquery yields NULL, no row compares true, and null is returned. The query sets no
	/// ORDER BY, so the order of the list is not fixed by it.
	/// </summary>
	public virtual List<string> retrieveTutorialIdsAfter(string matchId)
	{
		try
		{
			DataTable table = connection.ExecuteQuery(RuntimeServices.op_Addition(RuntimeServices.op_Addition("select id from matches where gameMode = 'tutorial' and level >= (select n.level from matches as n where n.id = '", escapeSql(matchId)), "')"));
			int rowCount = table.Rows != null ? table.Rows.Count : 0;
			if (rowCount == 0)
			{
				return null;
			}
			List<string> list = new List<string>();
			for (int i = 0; i < rowCount; i++)
			{
				list.Add(((string)table.Rows[i]["id"]));
			}
			return list;
		}
		catch (SqliteException e)
		{
			GAManager.logError(e.ToString());
		}
		return null;
	}

}

/// <summary>
/// One row of the matches table. Its fields are copied by column name, and retrieveMatch,
/// retrieveMode and related methods read them into MatchConfig.
/// </summary>
[Serializable()]
public class MatchStoreItem : System.Object
{
	public string id;

	public string gameMode;

	public int level;

	public string matchIdIfLose;

	public string venueId;

	public string playerId;

	public string opponentId;

	public int numberOfSets;

	public double runSpeed;

	public double serveSpeed;

	public double smashSpeed;

	public double forehandSpeed;

	public double backhandSpeed;

	public double followThroughTime;

	public double reactionTime;

	public double accuracy;

	public double netApproachProbability;

	public MatchStoreItem()
	{
	}

	public MatchStoreItem(DataRow row)
	{
		this.rowToEntity(row);
	}

	/// <summary>
	/// Copies each column with a direct cast or unbox, so every listed column must exist with a
	/// matching type. Returns this so the constructor and callers can chain it.
	/// </summary>
	public virtual MatchStoreItem rowToEntity(DataRow row)
	{
		this.id = ((string)row["id"]);
		this.gameMode = ((string)row["gameMode"]);
		this.level = RuntimeServices.UnboxInt32(row["level"]);
		this.matchIdIfLose = ((string)row["matchIdIfLose"]);
		this.venueId = ((string)row["venueId"]);
		this.playerId = ((string)row["playerId"]);
		this.opponentId = ((string)row["opponentId"]);
		this.numberOfSets = RuntimeServices.UnboxInt32(row["numberOfSets"]);
		this.runSpeed = RuntimeServices.UnboxDouble(row["runSpeed"]);
		this.serveSpeed = RuntimeServices.UnboxDouble(row["serveSpeed"]);
		this.smashSpeed = RuntimeServices.UnboxDouble(row["smashSpeed"]);
		this.forehandSpeed = RuntimeServices.UnboxDouble(row["forehandSpeed"]);
		this.backhandSpeed = RuntimeServices.UnboxDouble(row["backhandSpeed"]);
		this.followThroughTime = RuntimeServices.UnboxDouble(row["followThroughTime"]);
		this.reactionTime = RuntimeServices.UnboxDouble(row["reactionTime"]);
		this.accuracy = RuntimeServices.UnboxDouble(row["accuracy"]);
		this.netApproachProbability = RuntimeServices.UnboxDouble(row["netApproachProbability"]);
		return this;
	}

}

/// <summary>
/// Row mapping for playerId, pack and difficulty, filled by column name in the same way as
/// MatchStoreItem.
/// </summary>
[Serializable()]
public class FriendChallengePlayer : System.Object
{
	public string playerId;

	public string pack;

	public int difficulty;

	public FriendChallengePlayer()
	{
	}

	public FriendChallengePlayer(DataRow row)
	{
		this.rowToEntity(row);
	}

	public virtual FriendChallengePlayer rowToEntity(DataRow row)
	{
		this.playerId = ((string)row["playerId"]);
		this.pack = ((string)row["pack"]);
		this.difficulty = RuntimeServices.UnboxInt32(row["difficulty"]);
		return this;
	}
}
