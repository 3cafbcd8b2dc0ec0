using System;
using System.IO;
using GameServerStandIn;
using UnityStandIn;
using Xunit;

/// <summary>
/// Server against the game-server stand-in on a free loopback port: an e-mail account is made,
/// signed in to, and refused with a wrong password or a second registration.
/// </summary>
public class ServerTests : IDisposable {
	private readonly GameServer gameServer;
	private readonly string dataDir;

	public ServerTests() {
		this.dataDir = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(this.dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
		this.gameServer = new GameServer(this.dataDir);
		this.gameServer.Start(GameServer.FreePort());
		Environment.SetEnvironmentVariable("GAME_SERVER", this.gameServer.BaseAddress);
		Runtime.Reset();
		Server.clearUrls();
	}

	public void Dispose() {
		this.gameServer.Stop();
		Directory.Delete(this.dataDir, true);
	}

	/// <summary>What each of a request's three signals received, after the frame that answers it.</summary>
	private class Outcome {
		public readonly Signal1 success = new Signal1(typeof(object));
		public readonly Signal1 failure = new Signal1(typeof(string));
		public readonly Signal1 stfailure = new Signal1(typeof(object));
		public object succeeded, failed, refused;

		public Outcome() {
			this.success.add(new Action<object>(value => this.succeeded = value));
			this.failure.add(new Action<object>(value => this.failed = value));
			this.stfailure.add(new Action<object>(value => this.refused = value));
		}
	}

	private static Outcome createAccount(string email, string password) {
		Outcome outcome = new Outcome();
		Server.createStickTennisAccount(email, password, outcome.success, outcome.failure, outcome.stfailure);
		Runtime.Frame();
		return outcome;
	}

	private static Outcome signIn(string email, string password) {
		Outcome outcome = new Outcome();
		Server.sendStickTennisLogin(email, password, outcome.success, outcome.failure, outcome.stfailure);
		Runtime.Frame();
		return outcome;
	}

	[Fact]
	public void AnAccountIsCreatedSignedInToAndRefusedAWrongPassword() {
		Outcome created = createAccount("ann@example.com", "secret");
		STPlayer newPlayer = Assert.IsType<STPlayer>(created.succeeded);
		Assert.False(string.IsNullOrEmpty(newPlayer.playerId));
		Assert.False(newPlayer.isAnonymous);

		Outcome signedIn = signIn("ann@example.com", "secret");
		Assert.Equal(newPlayer.playerId, Assert.IsType<STPlayer>(signedIn.succeeded).playerId);

		Outcome wrongPassword = signIn("ann@example.com", "guess");
		Assert.Null(wrongPassword.succeeded);
		Assert.Null(wrongPassword.failed);
		Assert.Equal("Wrong password.", wrongPassword.refused);

		Outcome unknown = signIn("bob@example.com", "secret");
		Assert.Equal("No account uses this e-mail address.", unknown.refused);

		Outcome taken = createAccount("ann@example.com", "other");
		Assert.Equal("This e-mail address is already registered.", taken.refused);
	}
}
