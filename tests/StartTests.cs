using System;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>The start (splash, then the first-run view or the main menu, a later run's
/// server knowing the player) and going to the background and back.</summary>
public class StartTests
{
	[Fact]
	public void FirstRunGoesFromTheSplashToTheTutorial()
	{
		using (var run = new GameRun())
		{
			Assert.True(run.WaitFor(() => On("TutorialGameView")));
			run.Do("wait 2");
			string shown = run.Do("show");
			Assert.Contains("scene: TutorialGameView", shown);
			Assert.Contains("Welcome! Let's learn to play.", shown);
			Assert.False(UnityEngine.Object.FindObjectOfType<Splash>());
			Assert.Null(App.Instance().storeManager.accountStore.isLoggedIn());
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void NobodySignedInAfterTheTutorialStartsOnTheTourSelection()
	{
		using (var run = new GameRun())
		{
			run.PlayTutorial();
			run.StartAgain("TourSelectionMenu");
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void MainMenuGoesToTheBackgroundAndBack()
	{
		using (var run = new GameRun())
		{
			run.StartSignedIn();
			// The reminders are scheduled while away and cleared on the way back.
			string said = run.Do("background 60");
			Assert.Matches("^in the background for 60 s, [1-9][0-9]* reminder\\(s\\) scheduled", said);
			Assert.EndsWith("back, 0 reminder(s) left", said);
			run.Do("wait 1");
			Assert.True(On("MainMenu"));
			// The stores closed in the background open again on use.
			App.Instance().storeManager.accountStore.updatePlayerCoach("Pro");
			Assert.Equal("Pro", App.Instance().storeManager.accountStore.isLoggedIn().coach);
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>A new host run, with a new server stand-in over the same server file, knows the
	/// player: the main menu opens and Facebook links to that player.</summary>
	[Fact]
	public void ANewRunsServerKnowsThePlayer()
	{
		using (var run = new GameRun())
		{
			string playerId = run.StartSignedIn().accountStore.isLoggedIn().playerId;
			run.server.Stop();
			using (var again = new GameRun(run.dataDir))
			{
				Assert.True(again.WaitFor(() => On("MainMenu") && !UnityEngine.Object.FindObjectOfType<Splash>()));
				again.Do("tap MenuSideBar/openButton");
				again.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/rankingsButton");
				Assert.True(again.WaitFor(() => On("RankingScene")));
				again.Do("tap RankingSceneController/facebookButton");
				again.Do("wait 3");
				Assert.Equal(playerId, App.Instance().storeManager.accountStore.isLoggedIn().playerId);
				Assert.Contains("\"displayName\":\"Pat Player\"", again.server.Player(playerId));
				Assert.Contains("api/socialLogin", again.server.requests);
				Assert.Empty(Runtime.exceptions);
			}
		}
	}

	[Fact]
	public void BackgroundDuringTheSplashDoesNotStopTheStart()
	{
		using (var run = new GameRun())
		{
			Runtime.Broadcast("OnApplicationPause", true);
			Runtime.Broadcast("OnApplicationPause", false);
			Assert.True(run.WaitFor(() => On("TutorialGameView")));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void FirstRunWithoutTheServerStillStarts()
	{
		using (var run = new GameRun())
		{
			run.server.Stop();
			Assert.True(run.WaitFor(() => On("TutorialGameView")));
			Assert.False(NetAvailabiltyService.isAvailable());
			Assert.Empty(Runtime.exceptions);
			// The game keeps the net's state in statics: it is brought back for the tests after.
			run.server.Start(run.server.BaseAddress);
			run.Do("wait 6");
			App.Instance().netAvailabiltyService.checkIsNetworkReachable();
			Assert.True(run.WaitFor(NetAvailabiltyService.isAvailable));
		}
	}

	/// <summary>A fade transition placed in the scene, not built by BlackFadeTransition.Instance(),
	/// is the one the game uses and runs a view change to its end.</summary>
	[Fact]
	public void AFadeTransitionPlacedInTheSceneRunsAViewChange()
	{
		Runtime.Reset();
		try
		{
			var fade = new GameObject("BlackFadeTransition").AddComponent<BlackFadeTransition>();
			string prepared = null;
			fade.newViewPrepared.add(new Action<object>(view => prepared = (string)view));
			fade.midPoint = new object[0].GetEnumerator();
			fade.complete = new object[0].GetEnumerator();
			Assert.Same(fade, BlackFadeTransition.Instance());
			fade.transit("MainMenu", "Settings");
			Runtime.Frames(60);
			Assert.Equal("Settings", prepared);
			Assert.Empty(Runtime.exceptions);
		}
		finally { Runtime.Reset(); }
	}
}
