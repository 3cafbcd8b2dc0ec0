using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>A boss training match and its finish screens, a match from PreMatch to its end (play,
/// finish screens, scorecard, back to the menu), a match cut off mid-way (it resumes at its
/// score), and each mode's result reaching its store.</summary>
public class FinishTests
{
	/// <summary>Signs in a player the server made, with a look, done with the tutorial and with the
	/// first six drills (the novice boss comes next), then starts again.</summary>
	static void StartSignedIn(GameRun run)
	{
		run.StartSignedIn(stores =>
		{
			stores.settingsStore.store("unlockInitial7TrainingLevel", 0);
			foreach (MatchConfig drill in stores.playersStore.retrievePartialMatch("practice", "youMale").Take(6))
				stores.progressStore.storePractice(new BestResultPractice { matchId = drill.id, attempts = 1, complete = true });
		});
	}

	/// <summary>Ends the next point as UpdatePlaySystem does, won by the user or the opponent, once
	/// MatchSystem has started it; returns when the score has moved or the match is over.</summary>
	static void point(GameRun run, bool toUser)
	{
		Participants p = UnityEngine.Object.FindObjectOfType<Participants>();
		PlayerEntityWrapper winner = toUser ? p.player1 : p.player2;
		Func<int> score = () => winner.score.points + winner.scoreConfig.set1 * 100 + winner.score.sets * 10000;
		int before = score();
		run.WaitFor(() => p.server.events.prepareServe, 10);
		PointState state = p.GetComponent<PointState>();
		p.ball.state.inPlay = false;
		state.pointCompleteState = winner == p.server ? 4 : 5;
		state.pointCompleteCountdown = 1;
		run.WaitFor(() => score() != before || UnityEngine.Object.FindObjectOfType<FinishBaseSystem>(), 5);
	}

	static void playOut(GameRun run, bool userWins)
	{
		for (int n = 0; n < 200 && !UnityEngine.Object.FindObjectOfType<FinishBaseSystem>(); n++)
			point(run, userWins);
		Assert.True(UnityEngine.Object.FindObjectOfType<FinishBaseSystem>());
	}

	/// <summary>A player with the first six drills passed opens the training menu below training
	/// level one; the tutorial's end is recorded there (level one), and the novice boss is played.</summary>
	static void startBossFromTheMenu(GameRun run)
	{
		PracticeTests.StartBelowTrainingLevelOne(run, 6);
		PracticeTests.OpenTrainingMenu(run);
		App.Instance().storeManager.settingsStore.store("tutorialCompleted", 1);
		Assert.Equal(1, App.Instance().storeManager.progressStore.getCurrentTrainingLevel());
		run.Do("tap PracticeMenuController/boss-novice");
		Assert.True(run.WaitFor(() => On("PracticeIntroduction")));
		run.Do("tap PracticeIntroduction(Clone)/continueButton");
		Assert.True(run.WaitFor(() => On("TennisScene") && UnityEngine.Object.FindObjectOfType<MatchSystem>() is MatchSystem m && m.playing));
		Assert.Equal("boss-novice", App.Instance().currentView.matchId);
	}

	[Fact]
	public void BossWonShowsItsScreensAndMovesTheTrainingLevelOn()
	{
		using (var run = new GameRun())
		{
			startBossFromTheMenu(run);
			ProgressStore progress = App.Instance().storeManager.progressStore;
			playOut(run, true);
			run.Do("wait 3");
			Assert.Contains("messageText: You won!", run.Do("show"));
			Assert.Equal(2, progress.getCurrentTrainingLevel());
			Assert.True(progress.retrievePractice("boss-novice").complete);
			SettingsStore settings = App.Instance().storeManager.settingsStore;
			Assert.Equal(1, settings.retrieve("trainingProgress1Shown"));
			Assert.Equal(1, settings.retrieve("propackPromotion"));
			Assert.False(App.Instance().storeManager.matchConfigurator.hasStoredMatch());

			run.Do("tap FinishMessage(Clone)/continueToScorecard");
			run.Do("wait 1");
			string scorecard = run.Do("show");
			Assert.Contains("ScorecardEndFiveSet(Clone)/p1set1: 6", scorecard);
			Assert.Contains("ScorecardEndFiveSet(Clone)/p2set1: 0", scorecard);
			// A first win goes on from the scorecard to the attributes the level has raised.
			run.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
			Assert.True(run.WaitFor(() => UnityEngine.Object.FindObjectOfType<AttributeEnhanced>(), 2));
			// Then the level's pack offer.
			run.Do("tap AttributeEnhanced(Clone)/continueButton");
			Assert.Contains("PromotionBundle(Clone)/buyButtonText: Buy", run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void BossLostKeepsTheLevelAndItsReplayWonLeavesByTheScorecard()
	{
		using (var run = new GameRun())
		{
			startBossFromTheMenu(run);
			ProgressStore progress = App.Instance().storeManager.progressStore;
			playOut(run, false);
			run.Do("wait 3");
			string shown = run.Do("show");
			Assert.Contains("messageText: You lost", shown);
			Assert.Contains("continueToScorecardText: replay", shown);
			Assert.Equal(1, progress.getCurrentTrainingLevel());
			Assert.False(progress.retrievePractice("boss-novice").complete);

			run.Do("tap FinishMessage(Clone)/continueToScorecard");
			Assert.True(run.WaitFor(() => !UnityEngine.Object.FindObjectOfType<FinishBaseSystem>() && UnityEngine.Object.FindObjectOfType<MatchSystem>().playing, 2));
			Assert.Contains("Scoreboard: * Player 0 0 0", run.Do("show"));
			playOut(run, true);
			run.Do("wait 3");
			run.Do("tap FinishMessage(Clone)/continueToScorecard");
			run.Do("wait 1");
			// A replay has no level progress: the scorecard's continue leaves the match.
			run.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
			Assert.True(run.WaitFor(() => On("PracticeMenu"), 5));
			Assert.Equal(2, progress.getCurrentTrainingLevel());
			Assert.Equal(2, progress.retrievePractice("boss-novice").attempts);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AMatchCutOffResumesAtItsScoreAndEndsOnTheMenu()
	{
		GameRun run = new GameRun(), again = null;
		try
		{
			run.server.files["dailyChallenges.json"] = "[]"; // no daily challenge today: the menu offers the exhibition
			StartSignedIn(run);
			run.Do("tap Scroller/contentContainer/menuExhibition/uiItem");
			Assert.True(run.WaitFor(() => On("PreMatch")));
			run.Do("wait 1");
			run.Do("tap PreMatchController/playButton");
			Assert.True(run.WaitFor(() => On("TennisScene") && UnityEngine.Object.FindObjectOfType<MatchSystem>() is MatchSystem m && m.playing));
			for (int i = 0; i < 5; i++)
				point(run, true);
			string cutOff = run.Do("show").Split('\n').First(l => l.StartsWith("Entities/Scoreboard"));
			Participants p = UnityEngine.Object.FindObjectOfType<Participants>();
			int[] score = { p.player1.scoreConfig.set1, p.player1.score.points, p.player2.scoreConfig.set1, p.player2.score.points };
			bool userServes = p.server == p.player1;
			Assert.Empty(Runtime.exceptions);

			// The program is started again over the same data.
			run.server.Stop();
			again = new GameRun(run.dataDir);
			Assert.True(again.WaitFor(() => On("RestartGameView") && !UnityEngine.Object.FindObjectOfType<Splash>() && UnityEngine.Object.FindObjectOfType<MatchSystem>() is MatchSystem m && m.playing));
			Assert.Contains(cutOff, again.Do("show"));
			p = UnityEngine.Object.FindObjectOfType<Participants>();
			Assert.Equal(score, new[] { p.player1.scoreConfig.set1, p.player1.score.points, p.player2.scoreConfig.set1, p.player2.score.points });
			Assert.Equal(userServes, p.server == p.player1);

			playOut(again, true);
			again.Do("wait 3");
			Assert.Contains("ScorecardEndFiveSet(Clone)/p1set1: 6", again.Do("show"));
			again.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
			Assert.True(again.WaitFor(() => On("MainMenu"), 5));
			Assert.False(App.Instance().storeManager.matchConfigurator.hasStoredMatch());
			Assert.Empty(Runtime.exceptions);
		}
		finally
		{
			run.server.Stop();
			(again ?? run).Dispose();
		}
	}

	/// <summary>The config MatchConfigurator rebuilds for a stored match of the mode, with its finish
	/// component and score handler.</summary>
	static MatchConfig configured(StoreManager stores, string mode, string id, string opponentId = null, int seasonId = 0)
	{
		stores.matchConfigurator.clearMatch();
		stores.currentMatchStore.storeMatch(new CurrentMatchData { matchId = id, matchGameMode = mode, matchOpponentId = opponentId, seasonId = seasonId, matchEngineState = "{}" });
		return stores.matchConfigurator.restoreMatchConfig().match;
	}

	/// <summary>Ends the match as FinishBaseSystem.finishMatch does: the outcome on the finish
	/// component, then the match's score handler; the user won one set to none or lost so.</summary>
	static void finish(MatchConfig config, bool won)
	{
		Participants participants = new GameObject("Match").AddComponent<Participants>();
		participants.player1 = new PlayerEntityWrapper(new GameObject("Player1")) { config = config.player, score = new Score { sets = won ? 1 : 0, won = won } };
		participants.player2 = new PlayerEntityWrapper(new GameObject("Player2")) { config = config.opponent, score = new Score { sets = won ? 0 : 1, won = !won } };
		config.finishComponent.won = won;
		((PostMatchScoreHandler)config.postMatchScoreHandler).handleScore(config, participants);
	}

	[Fact]
	public void EachModesResultReachesItsStore()
	{
		using (var run = new GameRun())
		{
			StartSignedIn(run);
			StoreManager stores = App.Instance().storeManager;

			MatchConfig practice = configured(stores, "practice", "boss-novice");
			Assert.Equal(typeof(FinishBossTrainingSystem), practice.finishSystem);
			finish(practice, true);
			Assert.True(stores.progressStore.retrievePractice("boss-novice").complete);
			Assert.Contains("api/submitTrainingResult", run.server.requests);

			Tour tour = stores.tourStore.retrieveTours()[0];
			tour.seasonId = 1;
			TourDrawStatus draw = stores.tourStore.createDrawStatus(tour);
			string opponent = draw.rounds[0].First(n => !n.player.isYou).player.player.id;
			MatchConfig tourMatch = configured(stores, "tour", tour.matchId, opponent, 1);
			Assert.Equal(typeof(FinishTourSystem), tourMatch.finishSystem);
			finish(tourMatch, false);
			// A loss ends the tour: its result is kept and sent, and the draw is dropped.
			Assert.Contains(stores.progressStore.getPlayerCurrentTourStats(), r => r.tournamentId.ToString() == tour.matchId && r.points == tour.points.round);
			Assert.Contains("api/submitTournamentResult", run.server.requests);
			Assert.Null(stores.tourStore.retrieveDrawStatus(tour));

			MatchConfig exhibition = configured(stores, "exhibition", "exhibition");
			Assert.Equal(typeof(FinishExhibitionSystem), exhibition.finishSystem);
			finish(exhibition, true);
			Assert.Equal(1, stores.settingsStore.retrieve("exhibitionMatchCount"));
			Assert.Equal(exhibition.id, stores.settingsStore.retrieveString("exhibitionEvent"));

			string daily = "{\"matchId\":\"daily-1\",\"title\":\"Daily\",\"backgroundColour\":\"FFFFFF\",\"opponentId\":\"m05\",\"venueId\":\"park\",\"numberOfSets\":1,\"startTime\":0,\"endTime\":4000000000}";
			run.server.AddDailyChallenge(daily);
			stores.dailyStore.storeDailyEvents(new List<DailyMatchChallenge> { new DailyMatchChallenge(SimpleJSON.JSON.Parse(daily)) });
			MatchConfig dailyMatch = configured(stores, "daily", "daily-1");
			Assert.Equal(typeof(FinishDailySystem), dailyMatch.finishSystem);
			finish(dailyMatch, true);
			run.Do("wait 1");
			Assert.Equal(1, stores.settingsStore.retrieve("dailyChallengeMatchCount"));
			Assert.Contains("api/submitLiveEvent", run.server.requests);
			// The server has it: the challenge is done and no longer kept here.
			Assert.Null(stores.dailyStore.retrieveDailyEvent("daily-1"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>A match cut off mid-way whose tutorial match, exhibition or daily challenge is no
	/// longer there restores as nothing.</summary>
	[Fact]
	public void AStoredMatchNoLongerThereRestoresAsNothing()
	{
		using (var run = new GameRun())
		{
			run.server.files["exhibitionMatches.json"] = "{\"matches\":[]}";
			Assert.True(run.WaitFor(() => UnityEngine.Object.FindObjectOfType<App>() is App app && app.storeManager != null));
			StoreManager stores = App.Instance().storeManager;
			// The exhibitions are fetched again: the server has none now.
			stores.exhibitionService.retrieveUserExhibitionMatch();
			run.Do("wait 1");
			Assert.Null(stores.exhibitionService.retrieveUserExhibitionMatch());
			foreach (string mode in new[] { "tutorial", "exhibition", "daily" })
			{
				stores.matchConfigurator.clearMatch();
				stores.currentMatchStore.storeMatch(new CurrentMatchData { matchId = "gone", matchGameMode = mode, matchEngineState = "{}" });
				Assert.Null(stores.matchConfigurator.restoreMatchConfig());
			}
		}
	}
}
