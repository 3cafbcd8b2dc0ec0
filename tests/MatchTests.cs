using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MatchTests
{
	/// <summary>Signs a player in through the screens, taps the main menu's exhibition tile and, on
	/// PreMatch, Play; returns when the match is under way.</summary>
	static GameRun StartExhibition(out Participants match)
	{
		var run = new GameRun();
		run.server.files["dailyChallenges.json"] = "[]"; // no daily challenge today: the menu offers the exhibition
		run.StartSignedIn();
		run.Do("tap Scroller/contentContainer/menuExhibition/uiItem");
		// Play answers once the court has loaded and the button says so.
		Assert.True(run.WaitFor(() => App.Instance().currentView is PreMatchView && run.Do("show").Contains("playButtonText: Play")));
		Assert.Equal("tapped PreMatchController/playButton", run.Do("tap PreMatchController/playButton"));
		Assert.True(run.WaitFor(() => App.Instance().currentView is GameView && UnityEngine.Object.FindObjectOfType<Participants>() != null));
		match = UnityEngine.Object.FindObjectOfType<Participants>();
		Assert.Equal("TennisScene", Application.loadedLevelName);
		return run;
	}

	/// <summary>A user who never swipes loses every point: the AI plays the one set out, the match
	/// finishes with the AI the winner, the save kept point by point is cleared, the exhibition's
	/// finish takes over and shows the scorecard, whose continue leads back to MainMenu.</summary>
	[Fact]
	public void WithoutSwipesTheAiWinsTheMatch()
	{
		Participants match;
		using (GameRun run = StartExhibition(out match))
		{
			MatchConfigurator configurator = App.Instance().storeManager.matchConfigurator;
			Assert.True(run.WaitFor(() => match.player2.score.points > 0 || match.player2.scoreConfig.set1 > 0));
			Assert.True(configurator.hasStoredMatch());
			Assert.True(run.WaitFor(() => UnityEngine.Object.FindObjectOfType<FinishExhibitionSystem>() != null, 400));
			Assert.True(UnityEngine.Object.FindObjectOfType<MatchSystem>().finished);
			Assert.True(match.player2.score.won);
			Assert.False(match.player1.score.won);
			Assert.Equal(new[] { 0, 6, 0, 1 }, new[] { match.player1.scoreConfig.set1, match.player2.scoreConfig.set1, match.player1.score.sets, match.player2.score.sets });
			Assert.False(configurator.hasStoredMatch());
			string shown = null;
			Assert.True(run.WaitFor(() => (shown = run.Do("show")).Contains("/p2set1: 6"), 5));
			Assert.Contains("/p1set1: 0", shown);
			run.Do("wait 1");
			Assert.Equal("tapped ScorecardEndFiveSet(Clone)/continueButton", run.Do("tap ScorecardEndFiveSet(Clone)/continueButton"));
			Assert.True(run.WaitFor(() => App.Instance().currentView is MainMenu, 10));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>Swiping up the screen each time the user's player is to hit (once the AI has hit the
	/// ball, or the user is to serve), the user serves and returns the AI's shots: the AI returns the
	/// user's serve, and a swipe returns the AI's serve.</summary>
	[Fact]
	public void ServesAreReturnedByTheAiAndBySwipes()
	{
		Participants match;
		using (GameRun run = StartExhibition(out match))
		{
			UserTouchControl control = UnityEngine.Object.FindObjectOfType<UserTouchControl>();
			MatchSystem system = UnityEngine.Object.FindObjectOfType<MatchSystem>();
			PlayerEntityWrapper user = match.player1, ai = match.player2;
			int returns = 0, aiReturns = 0, userReturns = 0;
			bool wasHit = false, aiWasHit = false;
			for (float end = Time.time + 300; Time.time < end && (returns < 3 || aiReturns == 0 || userReturns == 0); )
			{
				if (match.toHit == user && !control.wouldHit() && system.playing && !system.finished)
					Assert.Equal("swiped", run.Do("swipe 568 100 568 400"));
				else
					Runtime.Frame();
				if (user.state.hitBall && !wasHit && !user.state.isServing)
				{
					returns++;
					if (ai.state.isServing) userReturns++;
				}
				if (ai.state.hitBall && !aiWasHit && user.state.isServing)
					aiReturns++;
				wasHit = user.state.hitBall;
				aiWasHit = ai.state.hitBall;
			}
			Assert.True(returns >= 3, "returns: " + returns);
			Assert.True(aiReturns > 0, "the AI returned no serve");
			Assert.True(userReturns > 0, "no swipe returned a serve");
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>The pause button stops the ball in flight and asks whether to give the match up;
	/// cancel plays on, and forfeit ends the match lost and hands it to the finish.</summary>
	[Fact]
	public void PauseHoldsPlayAndForfeitEndsTheMatch()
	{
		Participants match;
		using (GameRun run = StartExhibition(out match))
		{
			Func<string> ball = () => match.ball.position.x + " " + match.ball.position.y + " " + match.ball.position.z;
			Assert.True(run.WaitFor(() => match.ball.state.inPlay, 5));
			run.Do("tap Entities/PauseButton");
			Assert.Contains("ForfeitDialogue(Clone)/message: Quit this exhibition match?", run.Do("show"));
			string at = ball();
			run.Do("wait 2");
			Assert.Equal(at, ball());
			run.Do("tap ForfeitDialogue(Clone)/cancelButton");
			Assert.NotEqual(at, ball());
			Assert.DoesNotContain("ForfeitDialogue", run.Do("show"));
			run.Do("tap Entities/PauseButton");
			run.Do("tap ForfeitDialogue(Clone)/forfeitButton");
			Assert.True(UnityEngine.Object.FindObjectOfType<MatchSystem>().finished);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<FinishExhibitionSystem>());
			Assert.False(match.player1.score.won);
			Assert.False(App.Instance().storeManager.matchConfigurator.hasStoredMatch());
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>ScoreRules as MatchSystem calls it, over a best-of-three-sets match: a game through
	/// deuce and advantage, a set that 6-5 does not win and 7-5 does, and a second set decided by a
	/// tie-break at 6-6 that 7-6 in points does not win and 8-6 does, which wins the match.</summary>
	[Fact]
	public void ScoreRulesDeuceTiebreakAndSets()
	{
		Participants p = new GameObject("Match").AddComponent<Participants>();
		p.player1 = new PlayerEntityWrapper(new GameObject("Player1")) { score = new Score() };
		p.player2 = new PlayerEntityWrapper(new GameObject("Player2")) { score = new Score() };
		p.server = p.player1;
		p.receiver = p.player2;
		MatchConfig config = new MatchConfig();
		new GameType(3).assign(config);
		Func<PlayerEntityWrapper, int> point = w => ScoreRules.awardPoint(p, config, w);
		Func<PlayerEntityWrapper, int> game = w => { int r; while ((r = point(w)) == ScoreRules.point) { } return r; };
		Func<string> calls = () => ScoreRules.pointsCall(p, config, p.player1) + "-" + ScoreRules.pointsCall(p, config, p.player2);

		for (int i = 0; i < 3; i++) { point(p.player1); point(p.player2); }
		Assert.Equal("40-40", calls());
		Assert.Equal(ScoreRules.point, point(p.player2));
		Assert.Equal("40-AD", calls());
		Assert.True(ScoreRules.isBreakPoint(p, config));
		point(p.player1);
		Assert.Equal("40-40", calls());
		point(p.player1);
		Assert.Equal("AD-40", calls());
		Assert.Equal(ScoreRules.game, point(p.player1));
		Assert.Equal("0-0", calls());
		Assert.Same(p.player2, p.server);

		for (int i = 0; i < 9; i++) game(i % 2 == 0 ? p.player2 : p.player1);
		Assert.Equal(ScoreRules.game, game(p.player1));
		Assert.Equal(ScoreRules.set, game(p.player1));
		Assert.Equal(new[] { 7, 5, 1 }, new[] { p.player1.scoreConfig.set1, p.player2.scoreConfig.set1, p.player1.score.sets });

		for (int i = 0; i < 12; i++) game(i % 2 == 0 ? p.player1 : p.player2);
		Assert.True(ScoreRules.isTiebreak(p, config));
		PlayerEntityWrapper firstServer = p.server;
		point(p.player1);
		Assert.Equal("1-0", calls());
		Assert.NotSame(firstServer, p.server);
		for (int i = 0; i < 5; i++) point(p.player1);
		for (int i = 0; i < 6; i++) point(p.player2);
		Assert.Equal("6-6", calls());
		Assert.Equal(ScoreRules.point, point(p.player1));
		Assert.Equal(ScoreRules.match, point(p.player1));
		Assert.Equal(new[] { 7, 6, 2 }, new[] { p.player1.scoreConfig.set2, p.player2.scoreConfig.set2, p.player1.score.sets });
		Assert.True(p.player1.score.won);
		Assert.False(p.player2.score.won);
	}
}
