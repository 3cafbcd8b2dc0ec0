/*
 * Keeps exhibitionMatches.json in the data folder, seeded from the StreamingAssets copy, and
 * refreshes it from the static config host at most once a day. downloadExhibitionMatchesIfDue
 * starts one Downloader into a temp file and hooks three handlers. Each handler unhooks them and
 * clears downloader, so another download can start. Only a file that parses and has a matches
 * array replaces the live one. The exhibitionMatchesDownloaded setting records the last success or
 * not-changed reply, and that time gates the next download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The exhibition matches, from exhibitionMatches.json ({"matches": [ExhibitionMatch, ...]})
/// fetched from the server once a day into the data folder, starting from the bundled copy.
/// </summary>
[Serializable]
public class ExhibitionMatchStore
{
	[NonSerialized]
	private static readonly int exhibitionMatchesUpdatePeriod = 86400;

	private AccountStore accountStore;

	private EventsStore eventsStore;

	private StoreManager storeManager;

	private Downloader downloader;

	public ExhibitionMatchStore(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;
		this.storeManager = storeManager;
	}

	private string filePath
	{
		get { return STCommon.connectionString + StoreConfig.exhibitionMatchesDb; }
	}

	private bool jsonFileExists()
	{
		// Copies the bundled file only when the data folder has none; an existing file is never
		// overwritten here.
		if (!File.Exists(filePath))
		{
			string bundled = Path.Combine(Application.streamingAssetsPath, StoreConfig.exhibitionMatchesDb);
			if (File.Exists(bundled))
				File.Copy(bundled, filePath);
		}
		return File.Exists(filePath);
	}

	public virtual void downloadExhibitionMatchesIfDue()
	{
		uint last = (uint)storeManager.settingsStore.retrieve("exhibitionMatchesDownloaded");
		// A running download, or a recent one, skips the call. For example, with last = 1,000,000,
		// nothing happens until now passes 1,086,400.
		if (downloader != null || timestamp.now() <= (long)last + exhibitionMatchesUpdatePeriod)
			return;
		downloader = new Downloader();
		downloader.complete.add(new Action<byte[]>(finishDownload));
		downloader.notChanged.add(new Action(downloadNotChanged));
		downloader.failed.add(new Action(downloadFailed));
		// Downloads into a temp file so the live file changes only after a check. A last time of
		// 0, or a missing file, sends DateTime.MinValue, which asks for the whole file.
		downloader.download(AppConfig.staticConfigsDomain() + StoreConfig.exhibitionMatchesDb, STCommon.connectionString + "temp." + StoreConfig.exhibitionMatchesDb,
			(last == 0 || !jsonFileExists()) ? DateTime.MinValue : timestamp.unixTimeStampToDateTime(last), true);
	}

	private void removeDownloadListeners()
	{
		// Removing new delegate instances works because delegate equality compares target and
		// method.
		downloader.complete.remove(new Action<byte[]>(finishDownload));
		downloader.notChanged.remove(new Action(downloadNotChanged));
		downloader.failed.remove(new Action(downloadFailed));
		downloader = null;
	}

	private void finishDownload(byte[] bytes)
	{
		string temp = downloader.file;
		removeDownloadListeners();
		JSONNode json = JSON.Parse(File.ReadAllText(temp));
		// A file that doesn't parse or has no matches array is deleted without storing a time, so
		// the next call tries again.
		if (json == null || json["matches"].AsArray == null)
		{
			File.Delete(temp);
			return;
		}
		File.Copy(temp, filePath, true);
		File.Delete(temp);
		storeManager.settingsStore.store("exhibitionMatchesDownloaded", timestamp.now());
	}

	private void downloadNotChanged()
	{
		removeDownloadListeners();
		storeManager.settingsStore.store("exhibitionMatchesDownloaded", timestamp.now());
	}

	private void downloadFailed()
	{
		// No time is stored, so the next call retries.
		removeDownloadListeners();
	}

	/// <summary>
	/// The exhibition matches of the player's gender, in file order.
	/// </summary>
	public virtual List<ExhibitionMatch> retrieveExhibitionMatches()
	{
		List<ExhibitionMatch> matches = new List<ExhibitionMatch>();
		if (!jsonFileExists())
			return matches;
		string gender = (accountStore.playerAccount != null && accountStore.playerAccount.female) ? "female" : "male";
		JSONNode json = JSON.Parse(File.ReadAllText(filePath));
		if (json == null || json["matches"].AsArray == null)
			return matches;
		foreach (JSONNode node in json["matches"].AsArray)
		{
			// Matches with no gender are listed for both genders.
			if (string.IsNullOrEmpty(node["gender"].Value) || node["gender"].Value == gender)
				matches.Add(new ExhibitionMatch(node));
		}
		return matches;
	}
}
