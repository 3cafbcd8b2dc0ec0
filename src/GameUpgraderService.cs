/*
 * Runs one-time data migrations when the stored build version differs from "2.1.1" and then tells
 * the app the upgrade is done. checkForUpgrades decides whether local data files are cleared or
 * refreshed, repairs the player account, migrates older progress, and for users who finished the
 * tutorial checks tour draws before finishing. The tour check may wait for a download signal, so
 * completion can come asynchronously through onReadyToCheckTour. That same method is also wired to
 * tour-cache and tournament-result events, and m_upgradeRunning tells the two uses apart. Free
 * energy drinks are granted from config values at several points.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameUpgraderService
{
	private App app;
	/// <summary>
	/// True from the start of checkForUpgrades until onFinishedUpgrading. It decides whether
	/// onReadyToCheckTour finishes the upgrade or only repairs tours after a later download.
	/// </summary>
	private bool m_upgradeRunning;

	[NonSerialized]
	private static string maxVersionToReceiveUpgrade = "2.0.2";

	[NonSerialized]
	private static string maxVersionToDisableTourDownloads = "2.1.0";

	/// <summary>
	/// Both subscriptions lead to onReadyToCheckTour, so draws are rechecked each time tour data is
	/// rebuilt or results arrive, not only during an upgrade.
	/// </summary>
	public GameUpgraderService(App app)
	{
		this.app = app;
		app.storeManager.tourStore.toursCacheCreated.add(onToursCacheCreated);
		app.storeManager.tourService.onTournamentResultsFetched.add(onTournamentResultsFetched);
	}

	private void onToursCacheCreated()
	{
		onReadyToCheckTour();
	}

	private void onTournamentResultsFetched()
	{
		onReadyToCheckTour();
	}

	/// <summary>
	/// Guards against a second completion: only the first call after checkForUpgrades reaches
	/// app.gameUpgraderCompleted.
	/// </summary>
	private void onFinishedUpgrading()
	{
		if (!m_upgradeRunning)
		{
			UnityEngine.Debug.LogWarning("GameUpgraderService.onFinishedUpgrading called more than once");
			return;
		}
		m_upgradeRunning = false;
		app.gameUpgraderCompleted();
	}

	/// <summary>
	/// Every path, including exceptions, ends in onFinishedUpgrading. The path through
	/// checkForTourDrawError may end there later, from a tour-store callback, rather than before
	/// this method returns.
	/// </summary>
	public virtual void checkForUpgrades()
	{
		m_upgradeRunning = true;
		try
		{
			string userBuildVersion = app.storeManager.settingsStore.retrieveString("userBuildVersion");
			// Same version as last run: files are only refreshed through the due-download calls,
			// and no migration runs.
			if (userBuildVersion == "2.1.1")
			{
				UnityEngine.Debug.Log(string.Format("Game version is the same from before. currentBuildVersion: {0} - BuildSettings: {1}", userBuildVersion, "2.1.1"));
				updateDatabaseFiles(false);
				onFinishedUpgrading();
				return;
			}
			app.storeManager.buildVersionService.updateBuildVersion();
			bool clearFiles = true;
			// Tour downloads are switched off only for a user who finished the tutorial on 2.1.0
			// or earlier. In that case the local data files are kept and refreshed, tours aside;
			// otherwise they are cleared back to the bundled copies and downloaded anew.
			if (shouldToursDownloadBeDisabled(userBuildVersion))
			{
				clearFiles = false;
			}
			updateDatabaseFiles(clearFiles);
			// An empty stored version makes shouldToursDownloadBeDisabled return false, so a new
			// install has already had its files cleared at this point.
			if (string.IsNullOrEmpty(userBuildVersion))
			{
				UnityEngine.Debug.Log(string.Format("Game version could not be found stored. Will treat as new install. BuildSettings: {0}", "2.1.1"));
				onFinishedUpgrading();
				return;
			}
			GAManager.logStartupProcess("VersionUpgraded", userBuildVersion + "_" + "2.1.1");
			UnityEngine.Debug.Log(string.Format("Game version changed from {0} to {1}", userBuildVersion, "2.1.1"));
			checkAndFixPlayerAccount();
			checkAndUpgradeIfOlderUser();
			// This is read after checkAndUpgradeIfOlderUser, which may have just marked the
			// tutorial completed.
			if (app.tutorialService.isTutorialCompleted())
			{
				checkForTourDrawError();
			}
			else
			{
				giveFreeDrinksForUpgradingUser();
				onFinishedUpgrading();
			}
		}
		catch (Exception e)
		{
			// Logging and finishing here keeps a failed migration from leaving the app waiting for
			// gameUpgraderCompleted.
			UnityEngine.Debug.LogException(e);
			onFinishedUpgrading();
		}
	}

	/// <summary>
	/// Takes the user's previous build version. When it returns true it also persists the
	/// toursDownloadDisabled setting as 1. An empty or unparsable version returns false.
	/// </summary>
	private bool shouldToursDownloadBeDisabled(string currentBuildVersion)
	{
		if (app.tutorialService.isTutorialCompleted() && isInstalledVersionOlderThan(maxVersionToDisableTourDownloads, currentBuildVersion))
		{
			UnityEngine.Debug.Log("This version cannot download new tour files.");
			app.storeManager.settingsStore.store("toursDownloadDisabled", 1.0);
			GAManager.logStartupProcess("VersionUpgraded", "ToursDownloadDisabled");
			return true;
		}
		return false;
	}

	/// <summary>
	/// A missing account skips every fix. An empty gender becomes "male" when a male avatar is
	/// stored in the database and "female" otherwise. switchAvatar receives true only in the female
	/// case.
	/// </summary>
	private void checkAndFixPlayerAccount()
	{
		if (app.storeManager.accountStore.playerAccount == null)
		{
			UnityEngine.Debug.LogWarning("PlayerAccount was null when running GameUpgraderService. Will ignore any fix to it.");
			return;
		}
		string gender = app.storeManager.accountStore.playerAccount.playerGender;
		if (string.IsNullOrEmpty(gender))
		{
			gender = "female";
			bool switchMale = true;
			STAvatar sTAvatar = app.storeManager.accountStore.loadAvatarFromDb("male");
			if (sTAvatar != null)
			{
				switchMale = false;
				gender = "male";
			}
			UnityEngine.Debug.Log("Player gender was empty. Based on avatar will update to " + gender);
			app.storeManager.accountStore.switchAvatar(switchMale);
			GAManager.logStartupProcess("VersionUpgraded", "GenderFixed");
		}
		// Runs whenever an account exists, so tables are rewritten with the stored gender even
		// when it was already set.
		UnityEngine.Debug.Log("Fixing gender in all tables");
		app.storeManager.progressStore.updateGenderInAllTables(gender);
	}

	/// <summary>
	/// Downloads when the tour JSON is missing, expired or unreadable. Otherwise it checks the
	/// existing draws straight away.
	/// </summary>
	private void checkForTourDrawError()
	{
		TourStore tourStore = app.storeManager.tourStore;
		if (!tourStore.jsonFileExists() || tourStore.isTournamentDownloadExpires() || tourStore.retrieveTours() == null)
		{
			UnityEngine.Debug.Log("Will download tour files");
			tourStore.toursNotChanged.add(onTourFilesCallback);
			tourStore.toursDownloadFailed.add(onTourFilesCallback);
			tourStore.downloadToursIfDue();
		}
		else
		{
			onReadyToCheckTour();
		}
	}

	/// <summary>
	/// Either signal removes both listeners, so this reacts to one download outcome only and later
	/// downloads don't repeat the check.
	/// </summary>
	private void onTourFilesCallback()
	{
		TourStore tourStore = app.storeManager.tourStore;
		tourStore.toursNotChanged.remove(onTourFilesCallback);
		tourStore.toursDownloadFailed.remove(onTourFilesCallback);
		onReadyToCheckTour();
	}

	/// <summary>
	/// Scans every stored tour draw and erases a draw once it references a player who no longer
	/// exists. During an upgrade it then grants drinks and finishes. Outside one it only logs.
	/// </summary>
	public virtual void onReadyToCheckTour()
	{
		UnityEngine.Debug.Log("onReadyToCheckTour: " + m_upgradeRunning);
		bool erasedTourAfterDownload = false;
		try
		{
			List<Tour> tours = app.storeManager.tourStore.retrieveTours();
			if (tours != null && tours.Count > 0)
			{
				// Player ids are repaired first, so draws whose players only changed id are not
				// erased.
				fixTourStatsPlayerIds();
				using (List<Tour>.Enumerator enumerator = tours.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Tour tour = enumerator.Current;
						bool shouldSkipTour = false;
						TourDrawStatus tourDrawStatus = app.storeManager.tourStore.retrieveDrawStatus(tour);
						if (tourDrawStatus != null)
						{
							int currentRound = tourDrawStatus.currentRound;
							// Only rounds up to currentRound count. With currentRound 1, a missing
							// player in rounds[0] or rounds[1] erases the draw, while one in
							// rounds[2] is ignored. shouldSkipTour stops the scan after the first
							// erase.
							for (int i = 0; i < tourDrawStatus.rounds.Count; i++)
							{
								if (shouldSkipTour)
								{
									break;
								}
								List<DrawNode> draw = tourDrawStatus.rounds[i];
								using (List<DrawNode>.Enumerator enumerator2 = draw.GetEnumerator())
								{
									while (enumerator2.MoveNext())
									{
										DrawNode node = enumerator2.Current;
										if (node.player == null && i <= currentRound)
										{
											UnityEngine.Debug.Log("Player from draw not found anymore.");
											shouldSkipTour = true;
											erasedTourAfterDownload = true;
											eraseTourDraw(tour, currentRound);
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
		// An exception in the scan is only logged. This step still runs, so an upgrade in progress
		// always finishes.
		if (!m_upgradeRunning)
		{
			if (erasedTourAfterDownload)
			{
				GAManager.logStartupProcess("VersionUpgraded", "TourDrawErasedAfterDownload");
			}
		}
		else
		{
			if (erasedTourAfterDownload)
			{
				GAManager.logStartupProcess("VersionUpgraded", "TourDrawErased");
				giveFreeDrinksForTourErase();
			}
			else
			{
				giveFreeDrinksForUpgradingUser();
			}
			onFinishedUpgrading();
		}
	}

	/// <summary>
	/// Maps ids stored in tour stats onto the current opponent ids by edit distance. It then
	/// rewrites the stats and the opponentsUsedIn5RoundedTours setting to use the new ids.
	/// </summary>
	private void fixTourStatsPlayerIds()
	{
		UnityEngine.Debug.Log("Will try to fix player ids on tour stats");
		int fixedCount = 0;
		Dictionary<string, PlayerConfig> opponents = app.storeManager.tourStore.opponents;
		if (opponents != null && opponents.Count > 0)
		{
			List<string> allPlayerIdsFromTourStats = app.storeManager.progressStore.getAllPlayerIdsFromTourStats();
			if (allPlayerIdsFromTourStats != null && allPlayerIdsFromTourStats.Count > 0)
			{
				string opponentsUsedIn5RoundedTours = app.storeManager.settingsStore.retrieveString("opponentsUsedIn5RoundedTours");
				foreach (string key in opponents.Keys)
				{
					string bestMatch = null;
					int bestDistance = 1000;
					foreach (string item in allPlayerIdsFromTourStats)
					{
						// A current player's own id needs no fix and is never remapped, so no
						// player's stats are merged into another's.
						if (opponents.ContainsKey(item))
						{
							continue;
						}
						// Hyphens are removed and case is ignored on the stats id. For example,
						// "Jo-hn" becomes "john" and matches key "John" at distance 0.
						int distance = LevenshteinDistance.Compute(item.Replace("-", string.Empty).ToLower(), key.ToLower());
						// The comparison is strict, so on equal distances the stats id found first
						// is kept.
						if (bestDistance > distance)
						{
							bestMatch = item;
							bestDistance = distance;
						}
					}
					if (bestMatch != null && bestDistance >= 0)
					{
						// Distances 0 to 2 are remapped, 3 and 4 are only logged as errors, and 5
						// or more are ignored silently.
						if (bestDistance < 3)
						{
							UnityEngine.Debug.Log(string.Format("bestMatchResult: {0} - bestMatch: {1} - playerId: {2}", bestDistance, bestMatch, key));
							app.storeManager.progressStore.updatePlayerIdFromTourStats(bestMatch, key);
							// A plain substring replace, so any other id containing bestMatch is
							// changed as well.
							if (opponentsUsedIn5RoundedTours.Contains(bestMatch))
							{
								opponentsUsedIn5RoundedTours = opponentsUsedIn5RoundedTours.Replace(bestMatch, key);
								UnityEngine.Debug.Log("PlayerId fixed on used in 5 rounds string");
							}
							fixedCount++;
						}
						else if (bestDistance < 5)
						{
							UnityEngine.Debug.LogError(string.Format("PlayerID not changed due to name difference. bestMatchResult: {0} - bestMatch: {1} - playerId: {2}", bestDistance, bestMatch, key));
						}
					}
				}
				// The setting is written back only when at least one id was remapped.
				if (fixedCount > 0)
				{
					GAManager.logStartupProcess("VersionUpgraded", (!m_upgradeRunning) ? "PlayerIdsFixedAfterDownload" : "PlayerIdsFixed");
					app.storeManager.settingsStore.storeString("opponentsUsedIn5RoundedTours", opponentsUsedIn5RoundedTours);
					UnityEngine.Debug.Log("Number of players fixed: " + fixedCount);
				}
			}
		}
	}

	/// <summary>
	/// A stored match is cleared before the draw is deleted. The erase is logged as a forfeit of
	/// the current round, together with the tournament token cost.
	/// </summary>
	private void eraseTourDraw(Tour tour, int currentRound)
	{
		UnityEngine.Debug.Log("Erasing tour draw");
		if (app.storeManager.matchConfigurator.hasStoredMatch())
		{
			UnityEngine.Debug.Log("Found old match state, will clear it for tour draw erase.");
			app.storeManager.matchConfigurator.clearMatch();
		}
		app.storeManager.tourStore.deleteDrawStatus(tour.matchId);
		GAManager.logTourProgress(tour.matchId, currentRound, "forfeit", (float)app.storeManager.purchaseStore.getPurchaseStore().retrieveSetting("TokensForTournament"), tour.totalRounds);
	}

	private void giveFreeDrinksForTourErase()
	{
		// The config value is truncated to int. Zero or a negative value turns this grant off.
		int freeDrinks = (int)app.storeManager.configStore.retrieve("freeDrinksOnTourErase");
		if (freeDrinks <= 0)
		{
			UnityEngine.Debug.Log("Database is setup to not give any free drinks when erase tour draws.");
			return;
		}
		app.storeManager.energyManagerService.AwardEnergyDrinks(freeDrinks);
		app.storeManager.settingsStore.store("showFreeDrinksTourDrawMessage", 1.0);
		GAManager.logEnergyAwarded("TourDrawErased", freeDrinks);
		UnityEngine.Debug.Log("Gave " + freeDrinks + " free drinks to user for erasing tour draw. Now he has " + app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
	}

	/// <summary>
	/// Grants nothing unless the tutorial is completed. The amount comes from freeDrinksOnUpdate,
	/// and zero or less turns it off.
	/// </summary>
	private void giveFreeDrinksForUpgradingUser()
	{
		if (app.tutorialService.isTutorialCompleted())
		{
			int freeDrinks = (int)app.storeManager.configStore.retrieve("freeDrinksOnUpdate");
			if (freeDrinks <= 0)
			{
				UnityEngine.Debug.Log("Database is setup to not give any free drinks to upgrading users.");
				return;
			}
			app.storeManager.energyManagerService.AwardEnergyDrinks(freeDrinks);
			app.storeManager.settingsStore.store("showFreeDrinksMessage", 1.0);
			GAManager.logEnergyAwarded("Update", freeDrinks);
			UnityEngine.Debug.Log("Gave " + freeDrinks + " free drinks to upgrading user. Now he has " + app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
		}
	}

	private void checkAndUpgradeIfOlderUser()
	{
		bool completedOldBoss = false;
		bool hasOldProgress = false;
		Hashtable practiceResults = app.storeManager.progressStore.retrieveAllPractice();
		// hasOldProgress is set when any stored practice result refers to a match that no longer exists,
		// which marks progress from an older build. completedOldBoss is set when that missing match was a
		// completed boss match.
		foreach (string key in practiceResults.Keys)
		{
			BestResultPractice bestResultPractice = (BestResultPractice)practiceResults[key];
			MatchConfig matchConfig = app.storeManager.playersStore.retrieveMatch(bestResultPractice.matchId);
			if (matchConfig == null)
			{
				hasOldProgress = true;
				if (bestResultPractice.complete && GameModes.isBoss(bestResultPractice.matchId))
				{
					completedOldBoss = true;
					break;
				}
			}
		}
		// Migration applies when old practice progress exists or the installed version is 2.0.2 or
		// earlier. An empty installedVersion counts as not older.
		if (!hasOldProgress && !isInstalledVersionOlderThan(maxVersionToReceiveUpgrade, app.storeManager.settingsStore.retrieveString("installedVersion")))
		{
			UnityEngine.Debug.Log("User did not played old tutorial and it is not coming from an older build as well.");
		}
		else if (app.storeManager.settingsStore.retrieve("receivedUpdate" + "2.1.1") == 1.0)
		{
			UnityEngine.Debug.Log("User already received upgrades from this version: " + "2.1.1");
		}
		else
		{
			UnityEngine.Debug.Log("User will receive changes due to game version being upgraded.");
			// The once-per-version flag is written before the migration steps, so a throw in them
			// does not cause a repeat on the next launch.
			app.storeManager.settingsStore.store("receivedUpdate" + "2.1.1", 1.0);
			// Captured before setTutorialAsCompleted, so the check below sees whether the tutorial
			// was finished beforehand.
			bool tutorialCompleted = app.tutorialService.isTutorialCompleted();
			if (!tutorialCompleted)
			{
				UnityEngine.Debug.Log("Setting tutorial as completed.");
				app.tutorialService.setTutorialAsCompleted();
			}
			setAllTrainingAsCompleted();
			giveFreeDrinksForOlderUser();
			// Old match state is cleared and the skip message flags are set only for users who had
			// neither finished the tutorial nor beaten an old boss.
			if (!completedOldBoss && !tutorialCompleted)
			{
				if (app.storeManager.matchConfigurator.hasStoredMatch())
				{
					UnityEngine.Debug.Log("Found old match state, will clear it.");
					app.storeManager.matchConfigurator.clearMatch();
				}
				UnityEngine.Debug.Log("Found old tutorial progress. Sending coach message to tell the user about its completion");
				GAManager.logTutorialState("Skipped");
				app.storeManager.settingsStore.store("tutorialShowNotNeededAnymore", 1.0);
				app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 0.0);
			}
		}
	}

	private void giveFreeDrinksForOlderUser()
	{
		// Same config rule as the other grants. The amount comes from freeDrinksOnUpdateFrom202,
		// and the Msg setting is set only when drinks were given.
		int freeDrinks = (int)app.storeManager.configStore.retrieve("freeDrinksOnUpdateFrom202");
		if (freeDrinks <= 0)
		{
			UnityEngine.Debug.Log("Database is setup to not give any free drinks to old users.");
			return;
		}
		app.storeManager.energyManagerService.AwardEnergyDrinks(freeDrinks);
		UnityEngine.Debug.Log("Gave " + freeDrinks + " free drinks to old user. Now he has " + app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
		app.storeManager.settingsStore.store("freeDrinksOnUpdateFrom202Msg", 1.0);
		GAManager.logEnergyAwarded("gaUpdateOldUsers", freeDrinks);
	}

	private void setAllTrainingAsCompleted()
	{
		// The practice list depends on the avatar's gender. The tutorial list below is always read
		// with "youMale".
		List<MatchConfig> list = app.storeManager.playersStore.retrieveModePlayer("practice", (!((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar.female) ? "youMale" : "youFemale");
		if (list == null || list.Count == 0)
		{
			UnityEngine.Debug.LogWarning("No training matches found on database. Wont set them as completed for old user.");
			GAManager.logTutorialState("TrainingsNotFound");
		}
		else
		{
			setMatchesAsCompleted(list);
			UnityEngine.Debug.Log("Training set as completed for old user. Count: " + list.Count);
		}
		list = app.storeManager.playersStore.retrieveModePlayer("tutorial", "youMale");
		if (list == null || list.Count == 0)
		{
			UnityEngine.Debug.LogWarning("No tutorial matches found on database. Wont set them as completed for old user.");
			GAManager.logTutorialState("TutorialsNotFound");
		}
		else
		{
			setMatchesAsCompleted(list);
			UnityEngine.Debug.Log("Tutorial set as completed for old user. Count: " + list.Count);
			GAManager.logTutorialState("TrainingsSkipped");
		}
	}

	/// <summary>
	/// Each match gets a fresh result with only matchId and complete set. Any earlier stored result
	/// is passed to storePractice as well.
	/// </summary>
	private void setMatchesAsCompleted(List<MatchConfig> matches)
	{
		for (int i = 0; i < matches.Count; i++)
		{
			BestResultPractice bestResultPractice = new BestResultPractice();
			bestResultPractice.matchId = matches[i].id;
			bestResultPractice.complete = true;
			app.storeManager.progressStore.storePractice(bestResultPractice);
		}
	}

	/// <summary>
	/// Dots are removed and the digits are compared as integers. For example, "2.0.2" becomes 202
	/// and "2.1.0" becomes 210, and 202 &lt;= 210 gives true. Equal versions also count as older.
	/// Empty or non-numeric input returns false.
	/// </summary>
	private bool isInstalledVersionOlderThan(string version, string localVersion)
	{
		if (string.IsNullOrEmpty(localVersion) || string.IsNullOrEmpty(version))
		{
			return false;
		}
		bool result;
		try
		{
			UnityEngine.Debug.Log(string.Format("Checking local build version ({0}) versus the target one ({1}) for updating.", localVersion, version));
			result = Convert.ToInt32(localVersion.Replace(".", string.Empty)) <= Convert.ToInt32(version.Replace(".", string.Empty));
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError(string.Format("Exception when tried to parse versions from string to int: {0} or {1}", localVersion, version));
			result = false;
		}
		return result;
	}

	private void updateDatabaseFiles(bool clear)
	{
		if (clear)
		{
			// A single try covers all four clears, so a throw from one store skips the stores
			// after it.
			try
			{
				app.storeManager.stringsStore.clearLocalFiles();
				app.storeManager.playersStore.clearLocalFiles();
				app.storeManager.configStore.clearLocalFiles();
				app.storeManager.tourStore.clearLocalFiles();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
		else
		{
			// These calls are not wrapped, so an exception here reaches checkForUpgrades' handler.
			app.storeManager.stringsStore.downloadLanguageIfDue();
			app.storeManager.playersStore.downloadPlayersIfDue();
			app.storeManager.configStore.downloadConfigDatabaseIfDue();
			app.storeManager.tourStore.downloadToursIfDue();
		}
	}
}
