/*
 * Keeps a local table that maps an app version to a flag saying whether to show a rating request.
 * The table is refreshed from the server at most once per ratingsUpdatePeriod. The constructor
 * creates the table and starts a download if one is due. Each of the three Downloader outcomes
 * unhooks its listeners and clears downloader, which lets a later download start. Only a parsed
 * object or a not-changed reply moves the ratingsDownloaded time, so after a failure the next call
 * tries again.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Which app versions may ask for a rating, from the server's ratings.json (an object of version
/// to true or false, fetched once a day) kept in settings.db. A version not listed may ask.
/// </summary>
[Serializable]
public class RatingStore
{
	[NonSerialized]
	private static readonly int ratingsUpdatePeriod = 86400;

	private SettingsStore settingsStore;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.settingsDb);

	private Downloader downloader;

	public RatingStore(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
		db.query("CREATE TABLE IF NOT EXISTS ratings ( version TEXT PRIMARY KEY, showRating INTEGER )");
		downloadRatingsIfDue();
	}

	public virtual bool shouldShowRatingForCurrentAppVersion()
	{
		DataTable table = db.query("SELECT showRating FROM ratings WHERE version = :version", ":version", Application.version);
		return table.Rows.Count == 0 || DBScript.toBool(table.Rows[0]["showRating"]);
	}

	public virtual void downloadRatingsIfDue()
	{
		uint last = (uint)settingsStore.retrieve("ratingsDownloaded");
		// If last is 1000, a download is due only once now exceeds 87400. The non-null downloader
		// check stops a second call from starting a download while one is still running.
		if (downloader != null || timestamp.now() <= (long)last + ratingsUpdatePeriod)
			return;
		downloader = new Downloader();
		downloader.complete.add(new Action<string>(ratingsLoaded));
		downloader.notChanged.add(new Action(ratingsNotChanged));
		downloader.failed.add(new Action(ratingsFailed));
		downloader.download(AppConfig.staticConfigsDomain() + "ratings.json");
	}

	private void removeListeners()
	{
		downloader.complete.remove(new Action<string>(ratingsLoaded));
		downloader.notChanged.remove(new Action(ratingsNotChanged));
		downloader.failed.remove(new Action(ratingsFailed));
		downloader = null;
	}

	private void ratingsLoaded(string text)
	{
		removeListeners();
		JSONClass versions = JSON.Parse(text) as JSONClass;
		if (versions == null)
			return;
		// Old rows are cleared before the new ones go in, so a version dropped from the server's
		// list goes back to the may-ask default. Text that does not parse to an object returns
		// above, before this step, and leaves the table as it was.
		db.query("DELETE FROM ratings");
		foreach (System.Collections.Generic.KeyValuePair<string, JSONNode> version in versions)
			db.query("REPLACE INTO ratings (version, showRating) VALUES (:version, :showRating)", ":version", version.Key, ":showRating", version.Value.AsBool);
		settingsStore.store("ratingsDownloaded", timestamp.now());
	}

	private void ratingsNotChanged()
	{
		removeListeners();
		settingsStore.store("ratingsDownloaded", timestamp.now());
	}

	private void ratingsFailed()
	{
		removeListeners();
	}

	public virtual void dispose()
	{
		db.close();
	}
}
