using System;
using System.IO;
using GameServerStandIn;
using Host;
using UnityEngine;
using UnityStandIn;

/// <summary>
/// One run of the game as the host starts it: its own data folder, its own game-server stand-in
/// on a free loopback port (serving the bundled data, keeping its state in its own file), the
/// host's scenes, "Splash" loaded.
/// Tests that drive the game as the host does make one.
/// </summary>
public class GameRun : IDisposable
{
	public readonly string dataDir, serverFile;
	public readonly GameServer server;

	public GameRun() : this(Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"))) { }

	/// <summary>A run over an existing data folder, as when the program is started again; its server
	/// keeps its state in a file beside the folder, so a run over the same folder finds it.</summary>
	public GameRun(string dataDir)
	{
		this.dataDir = dataDir;
		serverFile = dataDir + ".server.json";
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		server = new GameServer(Application.streamingAssetsPath, serverFile);
		server.Start(GameServer.FreePort());
		Environment.SetEnvironmentVariable("GAME_SERVER", server.BaseAddress);
		Runtime.echo = false;
		// The game's random draws (the AI's shots, the draws) are the same on each run.
		UnityEngine.Random.seed = 1;
		// The game's statics start as in a new process: nobody signed in, the network not checked yet.
		Server.clearUrls();
		NetAvailabiltyService.netAvailable.removeAll();
		foreach (string field in new[] { "_isAvailable", "_isInitialized" })
			typeof(NetAvailabiltyService).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		GameHost.Start(false);
	}

	public string Do(string command) { return GameHost.Execute(command); }

	/// <summary>True when that view is the current one, prepared and running.</summary>
	public static bool On(string view)
	{
		return App.isInstanceCreated() && App.Instance().currentView is ViewContainer v && v.name == view + "Controller" && v.prepared && v.enabled;
	}

	/// <summary>From a first run, as a user types it: answers each coach message and otherwise
	/// swipes across the screen every 1.3 s, to the left and to the right in turn, until the
	/// tutorial matches are won and the game asks for a tour.</summary>
	public void PlayTutorial()
	{
		Xunit.Assert.True(WaitFor(() => On("TutorialGameView")));
		for (int i = 0; i < 5000 && !On("TourSelectionMenu"); i++)
			if (Do("tap EmailMessagePopup(Clone)/actionButton").StartsWith("error"))
			{
				Do("wait 1.3");
				Do(i % 2 == 0 ? "swipe 568 300 268 360" : "swipe 568 300 868 360");
			}
		Xunit.Assert.True(WaitFor(() => On("TourSelectionMenu")));
	}

	/// <summary>On the tour choice with a player signed in: picks the men's tour, enters the names
	/// and leaves the look as it is, to the main menu.</summary>
	public void PickTourAndName()
	{
		Xunit.Assert.True(WaitFor(() => On("TourSelectionMenu")));
		Do("tap TourSelectionMenuController/menButton");
		Xunit.Assert.True(WaitFor(() => On("ChangeNameScreen")));
		Do("type ChangeNameScreenController/firstNameInput Pat");
		Do("type ChangeNameScreenController/lastNameInput Player");
		Do("tap ChangeNameScreenController/doneButton");
		Xunit.Assert.True(WaitFor(() => On("ChangeAppearanceScene")));
		Do("tap ChangeAppearanceSceneController/backButton");
		Xunit.Assert.True(WaitFor(() => On("MainMenu")));
	}

	/// <summary>From a first run, through the screens: the tutorial, a tour, anonymous sign-in (where
	/// <paramref name="before"/> may change the stores), the tour again, the names and the look;
	/// then starts the game again over the same data and waits for the main menu.</summary>
	public StoreManager StartSignedIn(Action<StoreManager> before = null)
	{
		SignInFirstTime(before);
		StartAgain("MainMenu");
		return App.Instance().storeManager;
	}

	/// <summary>StartSignedIn's first run alone, to its first main menu.</summary>
	public void SignInFirstTime(Action<StoreManager> before = null)
	{
		PlayTutorial();
		Do("tap TourSelectionMenuController/menButton");
		Xunit.Assert.True(WaitFor(() => On("Login")));
		Do("tap AnonymousButton");
		Xunit.Assert.True(WaitFor(() => On("TourSelectionMenu") && App.Instance().storeManager.accountStore.isLoggedIn()));
		if (before != null) before(App.Instance().storeManager);
		PickTourAndName();
	}

	/// <summary>Starts the game again over the same data and waits until the splash has given way
	/// to that view.</summary>
	public void StartAgain(string view)
	{
		GameHost.Start(false);
		Xunit.Assert.True(WaitFor(() => On(view) && !UnityEngine.Object.FindObjectOfType<Splash>()));
	}

	/// <summary>Runs frames until the condition holds or the game time runs out.</summary>
	public bool WaitFor(Func<bool> condition, float seconds = 30f)
	{
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			if (condition()) return true;
			Runtime.Frame();
		}
		return condition();
	}

	public virtual void Dispose()
	{
		Runtime.Reset();
		server.Stop();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
		File.Delete(serverFile);
	}
}
