using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// The daily challenge list and the offline sync, through the services StoreManager sets up,
/// called as App and MainMenu call them, against the run's game-server stand-in.
/// </summary>
public class NetTests
{
	/// <summary>Signs in anonymously as LoginSelection does and hands the player to App.</summary>
	private static StoreManager signIn(GameRun run)
	{
		Assert.True(run.WaitFor(() => NetAvailabiltyService.isInitialized() && started()));
		STPlayer player = null;
		Signal1 success = new Signal1(typeof(object));
		success.add(new Action<object>(p => player = (STPlayer)p));
		Server.sendDeviceLogin(SystemInfo.deviceUniqueIdentifier, success, new Signal1(typeof(string)), new Signal1(typeof(object)));
		Assert.True(run.WaitFor(() => player != null));
		App.Instance().signInCompletedSuccessfully(player, false);
		return App.Instance().storeManager;
	}

	/// <summary>Whether the start has made App and its stores (without making an App itself).</summary>
	private static bool started()
	{
		App app = UnityEngine.Object.FindObjectOfType<App>();
		return app != null && app.storeManager != null;
	}

	private static void addChallenge(GameRun run, string matchId)
	{
		uint now = timestamp.now();
		run.server.AddDailyChallenge("{\"matchId\":\"" + matchId + "\",\"title\":\"Daily\",\"backgroundColour\":\"1E88E5\",\"opponentId\":\"m01\",\"venueId\":\"park\",\"numberOfSets\":1,\"startTime\":" + (now - 60) + ",\"endTime\":" + (now + 3600) + "}");
	}

	private static void assertNoFaultIn(params string[] classes)
	{
		Assert.DoesNotContain(Runtime.exceptions, e => classes.Any(c => e.ToString().Contains(" " + c + ".")));
	}

	[Fact]
	public void TheDailyListIsFetchedOnSignInStoredAndOffered()
	{
		using (GameRun run = new GameRun())
		{
			StoreManager storeManager = signIn(run);
			Assert.True(run.WaitFor(() => storeManager.dailyService.getActiveDailyEvent() != null));
			Assert.Equal("daily1-male", storeManager.dailyService.getActiveDailyEvent().matchId);
			Assert.Equal("daily2-male", storeManager.dailyStore.retrieveDailyEvent("daily2-male").matchId);
			Assert.Equal(0, storeManager.settingsStore.retrieve("nextDailyStartTime"));
			Assert.True(storeManager.settingsStore.retrieve("dailyEventsFetchTimeStamp") > 0);
			assertNoFaultIn("Server", "DailyService", "DailyStore", "DailyMatchChallenge");
		}
	}

	[Fact]
	public void WithNoChallengeOpenTheNextStartIsAwaitedThenFetched()
	{
		using (GameRun run = new GameRun())
		{
			run.server.files["dailyChallenges.json"] = "[]";
			StoreManager storeManager = signIn(run);
			Assert.True(run.WaitFor(() => storeManager.settingsStore.retrieve("nextDailyStartTime") > 0));
			double nextStart = storeManager.settingsStore.retrieve("nextDailyStartTime");
			Assert.InRange(nextStart, timestamp.now(), timestamp.now() + 86401);

			// MainMenu's own fetch waits for that start, even with a challenge open by now.
			addChallenge(run, "daily2");
			int fetches = run.server.requests.Count(r => r == "api/dailyEvents");
			storeManager.dailyService.fetchDailyMatches(false);
			run.Do("wait 1");
			Assert.Equal(fetches, run.server.requests.Count(r => r == "api/dailyEvents"));
			Assert.Null(storeManager.dailyService.getActiveDailyEvent());

			// MainMenu's countdown ends: the start is cleared and the list fetched now.
			storeManager.settingsStore.store("nextDailyStartTime", 0);
			storeManager.dailyService.fetchDailyMatches(true);
			Assert.True(run.WaitFor(() => storeManager.dailyService.getActiveDailyEvent() != null));
			Assert.Equal("daily2", storeManager.dailyService.getActiveDailyEvent().matchId);
			assertNoFaultIn("Server", "DailyService", "DailyStore", "DailyMatchChallenge");
		}
	}

	[Fact]
	public void WhatChangedOfflineIsSentWhenTheGameStartsAgainOnline()
	{
		using (GameRun run = new GameRun())
		{
			StoreManager storeManager = signIn(run);
			run.Do("wait 1");
			int drinks;
			try
			{
				Application.internetReachability = NetworkReachability.NotReachable;
				storeManager.energyManagerService.AwardEnergyDrinks(2);
				drinks = storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
				bool? synced = null;
				storeManager.offlineSyncService.allDataSynced.add(new Action<bool>(ok => synced = ok));
				int requests = run.server.requests.Count;
				storeManager.offlineSyncService.syncAllData();
				run.Do("wait 1");
				Assert.False(synced);
				Assert.Equal(requests, run.server.requests.Count);
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
			Assert.DoesNotContain("energyDrinks", run.server.Player(Server.playerId));

			// The program starts again over the same data folder; the start syncs what is marked.
			Host.GameHost.Start(false);
			Assert.True(run.WaitFor(() => started() && !App.Instance().storeManager.energyManagerService.isSyncRequired));
			Assert.Contains("\"energyDrinks\":" + drinks, run.server.Player(Server.playerId));
			assertNoFaultIn("Server", "OfflineSyncService", "EnergyManagerService");
		}
	}

	/// <summary>Results kept on the server come back at the next fetch each with its own stars: one
	/// with no score after a won one gets none of the won one's.</summary>
	[Fact]
	public void TrainingResultsFetchedFromTheServerKeepTheirOwnStars()
	{
		using (GameRun run = new GameRun())
		{
			StoreManager storeManager = signIn(run);
			run.Do("wait 1");
			Server.submitTrainingResult(new TrainingResult { matchId = "timing-novice", result = "complete", playerScore = new Score { sets = 1, won = true }, opponentScore = new Score() }, new JsonRequest());
			Server.submitTrainingResult(new TrainingResult { matchId = "timing-novice-2", result = "complete" }, new JsonRequest());
			run.Do("wait 1");
			storeManager.trainingService.fetchProgress();
			run.Do("wait 1");
			Assert.Equal(3, storeManager.progressStore.retrievePractice("timing-novice").stars);
			Assert.Equal(0, storeManager.progressStore.retrievePractice("timing-novice-2").stars);
			assertNoFaultIn("Server", "TrainingService", "ProgressStore");
		}
	}
}
