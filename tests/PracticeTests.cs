using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>The tutorial (its matches) and the practice drills, run from the host.</summary>
public class PracticeTests
{
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>Signs in a player the server made, then starts the game again over the same data at
	/// the main menu below training level one (the tutorial's matches played, its end not recorded),
	/// with the first <paramref name="passed"/> drills passed (not the first seven that a new
	/// player's start passes).</summary>
	internal static void StartBelowTrainingLevelOne(GameRun run, int passed)
	{
		run.StartSignedIn(stores =>
		{
			stores.settingsStore.store("tutorialCompleted", 0);
			stores.settingsStore.store("unlockInitial7TrainingLevel", 0);
			stores.progressStore.toogleTutorialsCompletion(stores.playersStore.retrievePartialMatch("tutorial", "youMale").Select(m => m.id).ToList(), true);
			foreach (MatchConfig drill in stores.playersStore.retrievePartialMatch("practice", "youMale").Take(passed))
				stores.progressStore.storePractice(new BestResultPractice { matchId = drill.id, attempts = 1, complete = true });
		});
	}

	/// <summary>From the main menu to the training menu as such a player goes: the tour tile, then
	/// the locked tour overlay's button.</summary>
	internal static void OpenTrainingMenu(GameRun run)
	{
		run.Do("tap Scroller/contentContainer/menuTour/uiItem");
		run.Do("wait 1");
		run.Do("tap TourLockedOverlay(Clone)/okButton");
		Assert.True(run.WaitFor(() => On("PracticeMenu")));
	}

	/// <summary>From the training menu (or the tile tapped), through the drill's introduction, into
	/// the drill.</summary>
	static PracticeComponent StartDrill(GameRun run, string id, string tile = null)
	{
		run.Do("tap " + (tile ?? "PracticeMenuController/" + id));
		Assert.True(run.WaitFor(() => On("PracticeIntroduction")));
		run.Do("tap PracticeIntroduction(Clone)/continueButton");
		Assert.True(run.WaitFor(() => Find<PracticeSystem>() is PracticeSystem drill && drill.playing));
		Assert.Equal(id, App.Instance().currentView.matchId);
		return Find<PracticeComponent>();
	}

	/// <summary>Swipes as a player watching the ball would: so that the swipe, five frames long, ends
	/// as the ball meets the racquet's sweet spot (a ball coming the player's way within the racquet's
	/// best reach, or else within its reach once it comes no nearer; a tossed ball at the smash sweet
	/// spot's height); up the screen to serve, else up and across, away from the opponent. Waits for
	/// that ball, or for stop; false when stopped first. Returns once the ball is hit or the point is
	/// over.</summary>
	static bool SwipeAtTheBall(GameRun run, Func<bool> stop)
	{
		HitUser user = Find<HitUser>();
		Player me = user.GetComponent<Player>();
		Point3d at = user.GetComponent<Position>().point;
		Racquet racquet = user.GetComponent<RacquetComponent>().racquet;
		double last = double.MaxValue;
		Func<bool> inTime = () =>
		{
			double now = HitSystem.reachDistance(at, me.ball.positionInFive.point), before = last;
			last = now;
			return now <= racquet.optimalReach || now <= racquet.maximumReach && now > before;
		};
		Assert.True(run.WaitFor(() => stop() || me.ball.state.inPlay && me.ball.state.isActive && (HitAiSystem.isTossed(me, me.ball.state)
			? me.ball.state.velocity.z > 0 && me.ball.positionInFive.point.z >= GameConfig.smashSweetSpot.z - 0.5
			: HitAiSystem.canPlay(me, me.ball.state, me.ball.position) && inTime())));
		if (stop())
			return false;
		Participants p = Find<Participants>();
		run.Do(HitAiSystem.isTossed(me, me.ball.state) ? "swipe 568 150 568 450" : p && p.player2.position.x > 0 ? "swipe 568 300 268 360" : "swipe 568 300 868 360");
		run.WaitFor(() => stop() || !me.ball.state.inPlay || me.hitBall);
		return true;
	}

	/// <summary>The training menu from the locked tour: the drills with their results; one after the
	/// first not passed is refused, that one (service-novice) is played and passed.</summary>
	[Fact]
	public void TrainingMenuListsTheDrillsAndPlaysTheFirstNotPassed()
	{
		using (var run = new GameRun())
		{
			StartBelowTrainingLevelOne(run, 2);
			OpenTrainingMenu(run);
			string shown = run.Do("show");
			Assert.Contains("PracticeMenuController/placement-novice: complete, attempts: 1", shown);
			Assert.Contains("PracticeMenuController/service-novice: not played", shown);
			run.Do("tap PracticeMenuController/timing-novice-2");
			run.Do("wait 1");
			Assert.True(On("PracticeMenu"));
			PracticeComponent drill = StartDrill(run, "service-novice");
			while (SwipeAtTheBall(run, () => drill.finished)) { }
			Assert.True(drill.passed);
			run.Do("wait 3");
			run.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
			Assert.True(run.WaitFor(() => On("PracticeMenu")));
			Assert.Contains("PracticeMenuController/service-novice: complete, attempts: 1", run.Do("show"));
			Assert.False(App.Instance().storeManager.progressStore.retrievePractice("service-novice").syncRequired);
			Assert.Contains("api/submitTrainingResult", run.server.requests);
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>A tour ended offers the next attribute-enhancing drill (timing-intermediate) on the
	/// main menu; played from its introduction by swipes at the sweet spot, it is passed.</summary>
	[Fact]
	public void TimingDrillIsPassedBySwipesThatMeetTheBallAtTheSweetSpot()
	{
		using (var run = new GameRun())
		{
			TourTests.AtMainMenu(run);
			Assert.DoesNotContain("menuPractice", run.Do("show"));
			TourTests.GiveUpTour(run);
			Assert.Contains("Scroller/contentContainer/menuPractice/title: timing-intermediate", run.Do("show"));
			PracticeComponent drill = StartDrill(run, "timing-intermediate", "Scroller/contentContainer/menuPractice/uiItem");
			while (SwipeAtTheBall(run, () => drill.finished)) { }
			Assert.True(drill.passed);
			Assert.Equal(5, drill.score);
			run.Do("wait 3");
			Assert.Contains("PracticeHud/Score: 5/5", run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void TimingDrillLeftAloneRunsOutOfAttemptsAndIsOfferedAgain()
	{
		using (var run = new GameRun())
		{
			StartBelowTrainingLevelOne(run, 0);
			OpenTrainingMenu(run);
			PracticeComponent drill = StartDrill(run, "timing-novice");
			Assert.True(run.WaitFor(() => drill.finished, 200));
			Assert.False(drill.passed);
			Assert.Equal(0, drill.score);
			Assert.Equal(PracticeConfig.noviceTimingMaxAttempts, drill.attempts);
			run.Do("wait 3");
			run.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
			Assert.True(run.WaitFor(() => On("PracticeMenu")));
			Assert.Contains("PracticeMenuController/timing-novice: not passed, attempts: 1", run.Do("show"));
			Assert.DoesNotContain("api/submitTrainingResult", run.server.requests);
			StartDrill(run, "timing-novice");
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>The tutorial matches, played by the swipes a user types, are won (a lost last one
	/// sends the player back a match) and the tutorial ends on the tour choice.</summary>
	[Fact]
	public void TutorialMatchesPlayedBySwipesCompleteTheTutorial()
	{
		using (var run = new GameRun())
		{
			run.PlayTutorial();
			ProgressStore progress = App.Instance().storeManager.progressStore;
			Assert.True(App.Instance().isTutorialCompleted());
			Assert.All(new[] { "tutorial1", "tutorial2-assisted", "tutorial3" }, id => Assert.True(progress.retrievePractice(id).complete));
			Assert.Empty(Runtime.exceptions);
		}
	}

	class GameChoice : GameViewBase { public TennisGame For(MatchConfig match) { return createTennisGame(match); } }

	/// <summary>Service drills and the rally (level-2) timing drills play on the full engine, the
	/// other drills against the ball machine; boss and tutorial matches are full matches.</summary>
	[Theory]
	[InlineData("service-novice", "practice", typeof(Practice))]
	[InlineData("timing-novice-2", "practice", typeof(Practice))]
	[InlineData("timing-novice", "practice", typeof(BallMachineGame))]
	[InlineData("placement-novice-2", "practice", typeof(BallMachineGame))]
	[InlineData("boss-novice", "practice", typeof(Tennis))]
	[InlineData("tutorial1", "tutorial", typeof(Tennis))]
	public void GameViewPlaysEachMatchOnItsGame(string id, string gameMode, Type game)
	{
		MatchConfig match = new MatchConfig();
		match.id = id;
		match.gameMode = gameMode;
		Assert.Equal(game, new GameChoice().For(match).GetType());
	}
}
