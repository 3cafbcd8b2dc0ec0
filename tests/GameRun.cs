using System;
using System.IO;
using GameServerStandIn;
using Host;
using UnityEngine;
using UnityStandIn;

/// <summary>
/// One run of the game as the host starts it: its own data folder, its own game-server stand-in
/// on a free loopback port (serving the bundled data), the host's scenes, "Splash" loaded.
/// Tests that drive a job derive from it or make one.
/// </summary>
public class GameRun : IDisposable
{
	public readonly string dataDir;
	public readonly GameServer server;

	public GameRun() : this(Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"))) { }

	/// <summary>A run over an existing data folder, as when the program is started again.</summary>
	public GameRun(string dataDir)
	{
		this.dataDir = dataDir;
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		server = new GameServer(Application.streamingAssetsPath);
		server.Start(GameServer.FreePort());
		Environment.SetEnvironmentVariable("GAME_SERVER", server.BaseAddress);
		Runtime.echo = false;
		// The game's statics start as in a new process: nobody signed in, the network not checked yet.
		Server.clearUrls();
		NetAvailabiltyService.netAvailable.removeAll();
		foreach (string field in new[] { "_isAvailable", "_isInitialized" })
			typeof(NetAvailabiltyService).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		GameHost.Start(false);
	}

	public string Do(string command) { return GameHost.Execute(command); }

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
	}
}
