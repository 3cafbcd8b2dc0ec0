using System;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>Job 1 (the start: splash, then the first-run view or the main menu) and job 28 (going
/// to the background and back).</summary>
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
}
