using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The tour calendar and the player's draws. The calendar of each gender is a JSON file
/// (mensTour.json, womensTour.json: {"opponents": [players.db ids], "tours": [Tour, ...]}) fetched
/// from the server once a day into the data folder, starting from the bundled copy. Draws are kept
/// in events.db, one per tournament and season, with the player id of every node.
/// </summary>
[Serializable]
public class TourStore
{
	[NonSerialized]
	private static readonly int toursUpdatePeriod = 86400;

	public Signal1 toursDownloadCompleted;

	public Signal0 toursNotChanged;

	public Signal0 toursDownloadFailed;

	/// <summary>
	/// Dispatched once a downloaded calendar has been read.
	/// </summary>
	public Signal0 toursCacheCreated;

	private AccountStore accountStore;

	private EventsStore eventsStore;

	private StoreManager storeManager;

	private Downloader downloader;

	private string cachedFile;

	private List<Tour> cachedTours;

	private Dictionary<string, PlayerConfig> _opponents;

	public TourStore(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;
		this.storeManager = storeManager;
		toursDownloadCompleted = new Signal1(typeof(List<Tour>));
		toursNotChanged = new Signal0();
		toursDownloadFailed = new Signal0();
		toursCacheCreated = new Signal0();
		eventsStore.query("CREATE TABLE IF NOT EXISTS tourDraws ( tournamentId TEXT, seasonId INTEGER, currentRound INTEGER, totalRounds INTEGER, " +
			"isPlayerInUpperHalf INTEGER, PRIMARY KEY (tournamentId, seasonId) )");
		eventsStore.query("CREATE TABLE IF NOT EXISTS drawNodes ( tournamentId TEXT, seasonId INTEGER, round INTEGER, position INTEGER, playerId TEXT, " +
			"isYou INTEGER, score TEXT, PRIMARY KEY (tournamentId, seasonId, round, position) )");
	}

	private bool female
	{
		get { return accountStore.playerAccount != null && accountStore.playerAccount.female; }
	}

	private string fileName
	{
		get { return female ? StoreConfig.womensToursDb : StoreConfig.mensToursDb; }
	}

	private string filePath
	{
		get { return STCommon.connectionString + fileName; }
	}

	private string downloadedKey
	{
		get { return female ? "womenToursDownloaded" : "menToursDownloaded"; }
	}

	/// <summary>
	/// Whether the calendar of the player's gender is in the data folder (the bundled copy is put
	/// there when it is not).
	/// </summary>
	public virtual bool jsonFileExists()
	{
		if (!File.Exists(filePath))
		{
			string bundled = Path.Combine(Application.streamingAssetsPath, fileName);
			if (File.Exists(bundled))
				File.Copy(bundled, filePath);
		}
		return File.Exists(filePath);
	}

	/// <summary>
	/// Whether the calendar was last fetched more than a day ago.
	/// </summary>
	public virtual bool isTournamentDownloadExpires()
	{
		return timestamp.now() > (long)(uint)storeManager.settingsStore.retrieve(downloadedKey) + toursUpdatePeriod;
	}

	public virtual void downloadToursIfDue()
	{
		if (downloader != null)
			return;
		if (storeManager.settingsStore.retrieve("toursDownloadDisabled") == 1 || !isTournamentDownloadExpires())
		{
			toursNotChanged.dispatch();
			return;
		}
		uint last = (uint)storeManager.settingsStore.retrieve(downloadedKey);
		downloader = new Downloader();
		downloader.complete.add(new Action<byte[]>(finishDownload));
		downloader.notChanged.add(new Action(downloadNotChanged));
		downloader.failed.add(new Action(downloadFailed));
		downloader.download(AppConfig.staticConfigsDomain() + fileName, STCommon.connectionString + "temp." + fileName,
			(last == 0 || !jsonFileExists()) ? DateTime.MinValue : timestamp.unixTimeStampToDateTime(last), true);
	}

	private void removeDownloadListeners()
	{
		downloader.complete.remove(new Action<byte[]>(finishDownload));
		downloader.notChanged.remove(new Action(downloadNotChanged));
		downloader.failed.remove(new Action(downloadFailed));
		downloader = null;
	}

	private void finishDownload(byte[] bytes)
	{
		string temp = downloader.file;
		removeDownloadListeners();
		List<Tour> tours = null;
		try
		{
			tours = parseTours(File.ReadAllText(temp));
		}
		catch (Exception e)
		{
			Debug.LogError("Downloaded tours could not be read: " + e);
		}
		if (tours == null || tours.Count == 0)
		{
			File.Delete(temp);
			toursDownloadFailed.dispatch();
			return;
		}
		File.Copy(temp, filePath, true);
		File.Delete(temp);
		cachedFile = null;
		_opponents = null;
		storeManager.settingsStore.store(downloadedKey, timestamp.now());
		toursCacheCreated.dispatch();
		toursDownloadCompleted.dispatch(retrieveTours());
	}

	private void downloadNotChanged()
	{
		removeDownloadListeners();
		storeManager.settingsStore.store(downloadedKey, timestamp.now());
		toursNotChanged.dispatch();
	}

	private void downloadFailed()
	{
		removeDownloadListeners();
		toursDownloadFailed.dispatch();
	}

	private JSONNode readCalendar()
	{
		return jsonFileExists() ? JSON.Parse(File.ReadAllText(filePath)) : null;
	}

	private static List<Tour> parseTours(string text)
	{
		JSONNode calendar = JSON.Parse(text);
		if (calendar == null || calendar["tours"].AsArray == null)
			return null;
		List<Tour> tours = new List<Tour>();
		foreach (JSONNode node in calendar["tours"].AsArray)
			tours.Add(new Tour(node));
		return tours;
	}

	/// <summary>
	/// The tournaments of the player's gender in calendar order, or null when there is no calendar.
	/// </summary>
	public virtual List<Tour> retrieveTours()
	{
		if (cachedFile != filePath)
		{
			cachedTours = jsonFileExists() ? parseTours(File.ReadAllText(filePath)) : null;
			cachedFile = filePath;
		}
		return cachedTours;
	}

	/// <summary>
	/// The tournament matchId of a season, or null.
	/// </summary>
	public virtual Tour retrieveTour(int seasonId, string matchId)
	{
		List<Tour> tours = retrieveTours();
		if (tours == null)
			return null;
		foreach (Tour tour in tours)
		{
			if (tour.matchId == matchId)
			{
				tour.seasonId = seasonId;
				return tour;
			}
		}
		return null;
	}

	/// <summary>
	/// The first tournament from tourId on (going on into the next season) that a player of rank
	/// may enter; the last one of the calendar when none is open to that rank.
	/// </summary>
	public virtual Tour retrieveNextUserTour(int seasonId, int tourId, int rank)
	{
		List<Tour> tours = retrieveTours();
		if (tours == null || tours.Count == 0)
			return null;
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (Tour tour in tours)
			{
				int id;
				int.TryParse(tour.matchId, out id);
				if ((pass == 1 || id >= tourId) && rank <= tour.minRankRequired)
				{
					tour.seasonId = seasonId + pass;
					return tour;
				}
			}
		}
		Tour last = tours[tours.Count - 1];
		last.seasonId = seasonId;
		return last;
	}

	/// <summary>
	/// The tour players of the player's gender by id, as players.db has them.
	/// </summary>
	public virtual Dictionary<string, PlayerConfig> opponents
	{
		get
		{
			if (_opponents == null)
				updateOpponentCharacteristicsBySeed();
			return _opponents;
		}
	}

	/// <summary>
	/// Reads the tour players of the calendar again from players.db, where each one's
	/// characteristics match their seeding.
	/// </summary>
	public virtual void updateOpponentCharacteristicsBySeed()
	{
		Dictionary<string, PlayerConfig> players = new Dictionary<string, PlayerConfig>();
		JSONNode calendar = readCalendar();
		if (calendar != null && calendar["opponents"].AsArray != null)
		{
			foreach (JSONNode id in calendar["opponents"].AsArray)
			{
				PlayerConfig player = storeManager.playersStore.retrievePlayer(id.Value);
				if (player != null)
					players[player.id] = player;
			}
		}
		_opponents = players;
	}

	/// <summary>
	/// The configuration of a tour match against opponentId, or null when the tournament or the
	/// opponent is unknown.
	/// </summary>
	public virtual MatchConfig retrieveMatch(int seasonId, string matchId, string opponentId)
	{
		Tour tour = retrieveTour(seasonId, matchId);
		PlayerConfig opponent;
		if (tour == null || !opponents.TryGetValue(opponentId ?? string.Empty, out opponent))
			return null;
		MatchConfig match = new MatchConfig();
		match.id = tour.matchId;
		match.gameMode = GameModes.tour;
		match.seasonId = seasonId;
		match.title = tour.title;
		match.totalRounds = tour.totalRounds;
		match.numberOfSets = tour.numberOfSets;
		match.venue = tour.venueConfig;
		match.player = accountStore.playerAccount.toPlayerConfig();
		match.player.userControlled = true;
		match.opponent = opponent;
		return match;
	}

	/// <summary>
	/// The player's draw in the tour (of tour.seasonId), or null when there is none. A node whose
	/// player is no longer a tour player has no player.
	/// </summary>
	public virtual TourDrawStatus retrieveDrawStatus(Tour tour)
	{
		if (tour == null)
			return null;
		DataTable table = eventsStore.query("SELECT * FROM tourDraws WHERE tournamentId = :id AND seasonId = :seasonId", ":id", tour.matchId,
			":seasonId", tour.seasonId);
		if (table.Rows.Count == 0)
			return null;
		DataRow row = table.Rows[0];
		TourDrawStatus status = new TourDrawStatus();
		status.tournamentId = tour.matchId;
		status.seasonId = tour.seasonId;
		status.currentRound = DBScript.toInt(row["currentRound"]);
		status.totalRounds = DBScript.toInt(row["totalRounds"]);
		status.isPlayerInUpperHalf = DBScript.toBool(row["isPlayerInUpperHalf"]);
		for (int i = 0; i < status.totalRounds; i++)
			status.rounds.Add(new List<DrawNode>());
		PlayerConfig you = null;
		foreach (DataRow node in eventsStore.query("SELECT * FROM drawNodes WHERE tournamentId = :id AND seasonId = :seasonId ORDER BY round, position",
			":id", tour.matchId, ":seasonId", tour.seasonId).Rows)
		{
			int round = DBScript.toInt(node["round"]);
			while (status.rounds.Count <= round)
				status.rounds.Add(new List<DrawNode>());
			SeedConfig seed = null;
			PlayerConfig player;
			if (DBScript.toBool(node["isYou"]))
			{
				if (you == null)
					you = accountStore.playerAccount.toPlayerConfig();
				seed = new SeedConfig();
				seed.player = you;
				seed.isYou = true;
			}
			else if (opponents.TryGetValue(DBScript.toStr(node["playerId"]) ?? string.Empty, out player))
			{
				seed = new SeedConfig();
				seed.player = player;
			}
			DrawNode drawNode = new DrawNode(seed);
			drawNode.score = DBScript.toStr(node["score"]);
			status.rounds[round].Add(drawNode);
		}
		return status;
	}

	/// <summary>
	/// Keeps the player's draw in the tour (of tour.seasonId), replacing the one there was.
	/// </summary>
	public virtual void storeDrawStatus(Tour tour, TourDrawStatus status)
	{
		deleteDrawStatus(tour.matchId, tour.seasonId);
		eventsStore.query("INSERT INTO tourDraws (tournamentId, seasonId, currentRound, totalRounds, isPlayerInUpperHalf) VALUES (:id, :seasonId, " +
			":currentRound, :totalRounds, :upper)", ":id", tour.matchId, ":seasonId", tour.seasonId, ":currentRound", status.currentRound,
			":totalRounds", status.totalRounds, ":upper", status.isPlayerInUpperHalf);
		for (int round = 0; round < status.rounds.Count; round++)
		{
			List<DrawNode> nodes = status.rounds[round];
			for (int position = 0; nodes != null && position < nodes.Count; position++)
			{
				SeedConfig seed = nodes[position].player;
				eventsStore.query("INSERT INTO drawNodes (tournamentId, seasonId, round, position, playerId, isYou, score) VALUES (:id, :seasonId, :round, " +
					":position, :playerId, :isYou, :score)", ":id", tour.matchId, ":seasonId", tour.seasonId, ":round", round, ":position", position,
					":playerId", (seed != null && seed.player != null) ? seed.player.id : null, ":isYou", seed != null && seed.isYou, ":score", nodes[position].score);
			}
		}
	}

	/// <summary>
	/// Makes and keeps the player's draw in the tour (of tour.seasonId): its first round holds
	/// 2^totalRounds places, the tour players in calendar order with the player at a random place.
	/// </summary>
	public virtual TourDrawStatus createDrawStatus(Tour tour)
	{
		TourDrawStatus status = new TourDrawStatus();
		status.tournamentId = tour.matchId;
		status.seasonId = tour.seasonId;
		status.totalRounds = tour.totalRounds;
		for (int i = 0; i < tour.totalRounds; i++)
			status.rounds.Add(new List<DrawNode>());
		int places = 1 << tour.totalRounds;
		int you = UnityEngine.Random.Range(0, places);
		status.isPlayerInUpperHalf = you < places / 2;
		List<PlayerConfig> players = new List<PlayerConfig>(opponents.Values);
		for (int position = 0, next = 0; position < places; position++)
		{
			SeedConfig seed = new SeedConfig();
			seed.isYou = position == you;
			seed.player = seed.isYou ? accountStore.playerAccount.toPlayerConfig() : players[next++ % players.Count];
			status.rounds[0].Add(new DrawNode(seed));
		}
		storeDrawStatus(tour, status);
		return status;
	}

	/// <summary>
	/// Drops the draws of the tournament in every season.
	/// </summary>
	public virtual void deleteDrawStatus(string matchId)
	{
		eventsStore.query("DELETE FROM tourDraws WHERE tournamentId = :id", ":id", matchId);
		eventsStore.query("DELETE FROM drawNodes WHERE tournamentId = :id", ":id", matchId);
	}

	private void deleteDrawStatus(string matchId, int seasonId)
	{
		eventsStore.query("DELETE FROM tourDraws WHERE tournamentId = :id AND seasonId = :seasonId", ":id", matchId, ":seasonId", seasonId);
		eventsStore.query("DELETE FROM drawNodes WHERE tournamentId = :id AND seasonId = :seasonId", ":id", matchId, ":seasonId", seasonId);
	}

	/// <summary>
	/// Puts the bundled calendars back and makes the next download due.
	/// </summary>
	public virtual void clearLocalFiles()
	{
		foreach (string name in new string[] { StoreConfig.mensToursDb, StoreConfig.womensToursDb })
		{
			try
			{
				File.Delete(STCommon.connectionString + name);
			}
			catch (Exception e)
			{
				Debug.LogError("Exception trying to delete tours file: " + e);
			}
		}
		storeManager.settingsStore.store("menToursDownloaded", 0);
		storeManager.settingsStore.store("womenToursDownloaded", 0);
		cachedFile = null;
		_opponents = null;
		jsonFileExists();
	}

	/// <summary>
	/// Drops the player's draws (sign-out, reset).
	/// </summary>
	public virtual void flush()
	{
		eventsStore.query("DELETE FROM tourDraws");
		eventsStore.query("DELETE FROM drawNodes");
		cachedFile = null;
		_opponents = null;
	}
}
