using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Anonymous play, e-mail accounts, password reset, social sign-in with the
/// account conflict, sign-out and the forced sign-out, each from the sign-in screen on a first run.</summary>
public class SignInTests
{
	static bool Shown(string view)
	{
		// FindObjectOfType is checked first so that App.Instance() is reached only while an App
		// object exists in the scene; otherwise no view counts as shown.
		ViewContainer v = UnityEngine.Object.FindObjectOfType<App>() ? App.Instance().currentView : null;
		// A view counts as shown only when its level is loaded and the current view has finished
		// preparing and is enabled, so a test does not act during a transition.
		return Application.loadedLevelName == view && v && v.prepared && v.enabled;
	}

	/// <summary>A first run, as a user goes: the tutorial played, a tour picked with nobody signed
	/// in, on the sign-in screen ("Login").</summary>
	static GameRun AtLoginSelection()
	{
		var run = new GameRun();
		run.PlayTutorial();
		run.Do("tap TourSelectionMenuController/menButton");
		Assert.True(run.WaitFor(() => Shown("Login")));
		// Exceptions from the tutorial and the tour pick are dropped here, so later Assert.Empty
		// checks see only what the test itself caused.
		Runtime.exceptions.Clear();
		return run;
	}

	static void Post(GameRun run, string call, string json)
	{
		// EnsureSuccessStatusCode throws on a non-success answer, so a setup call the server
		// refuses fails the test at once instead of leaving it to fail later for an unclear
		// reason.
		using (var client = new HttpClient())
			client.PostAsync(run.server.BaseAddress + "api/" + call, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
	}

	static PlayerAccount Account() { return App.Instance().storeManager.accountStore.isLoggedIn(); }

	static void SignedIn(GameRun run, string displayName, bool anonymous)
	{
		// The level-name check excludes every view whose name starts with Garteno, such as
		// Gartenologin and GartenoCreateAccount, so a player still on an e-mail form is not taken
		// as signed in.
		Assert.True(run.WaitFor(() => Account() != null && !Shown("Login") && !Application.loadedLevelName.StartsWith("Garteno")));
		Assert.Equal(displayName, Account().displayName);
		Assert.Equal(anonymous, Account().isAnonymous);
		// The stored account and the server client must agree on the player id; a mismatch would
		// mean later calls go out under another player.
		Assert.Equal(Account().playerId, Server.playerId);
		Assert.Empty(Runtime.exceptions);
	}

	static string Texts() { return string.Join("\n", Driver.VisibleTexts()); }

	[Fact]
	public void AnonymousPlay()
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap AnonymousButton");
			SignedIn(run, "Player p1", true);
		}
	}

	/// <summary>Offline, anonymous play goes on with a local player once the warning is read.</summary>
	[Fact]
	public void AnonymousPlayOffline()
	{
		using (var run = AtLoginSelection())
		{
			run.server.Stop();
			run.Do("wait 6");
			// The callback ignores its answer; the call is made so that the app checks again and
			// learns that the server is down before the anonymous button is tapped.
			App.Instance().checkInternetAvailability(delegate(bool available) { });
			run.Do("tap AnonymousButton");
			Assert.True(run.WaitFor(() => Texts().Contains("No internet connection.")));
			run.Do("tap MessagePopup(Clone)/okButton");
			Assert.True(run.WaitFor(() => Shown("TourSelectionMenu")));
			Assert.True(Account().isAnonymous && Account().isOffline);
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>An e-mail address already registered, or not an address, is refused with the
	/// server's reason, and the form works again for another.</summary>
	[Fact]
	public void CreateEmailAccount_RegisteredAddressRefused()
	{
		using (var run = AtLoginSelection())
		{
			// Seeding ann first makes her the server's first player, so bob, created through the
			// form, ends up as Player p2.
			Post(run, "createAccount", "{\"email\":\"ann@example.com\",\"password\":\"secret\"}");
			run.Do("tap GarteNoButton");
			Assert.True(run.WaitFor(() => Shown("Gartenologin")));
			run.Do("tap CreateAccountButton");
			Assert.True(run.WaitFor(() => Shown("GartenoCreateAccount")));
			run.Do("type EmailInput ann@example.com");
			run.Do("type PasswordInput secret");
			run.Do("tap CreateAccountButton");
			Assert.True(run.WaitFor(() => Texts().Contains("The account could not be created. This e-mail address is already registered.")));
			run.Do("tap MessagePopup(Clone)/okButton");
			// Only the e-mail field is retyped; the password typed earlier stays in the form,
			// which shows that a refusal leaves the form usable.
			run.Do("type EmailInput bob");
			run.Do("tap CreateAccountButton");
			Assert.True(run.WaitFor(() => Texts().Contains("The account could not be created. This is not an e-mail address.")));
			run.Do("tap MessagePopup(Clone)/okButton");
			run.Do("type EmailInput bob@example.com");
			run.Do("tap CreateAccountButton");
			SignedIn(run, "Player p2", false);
			Assert.Contains("\"email\":\"bob@example.com\"", run.server.Player(Account().playerId));
		}
	}

	[Fact]
	public void SignInWithEmailAndPassword_WrongPasswordRefused()
	{
		using (var run = AtLoginSelection())
		{
			Post(run, "createAccount", "{\"email\":\"ann@example.com\",\"password\":\"secret\"}");
			run.Do("tap GarteNoButton");
			Assert.True(run.WaitFor(() => Shown("Gartenologin")));
			run.Do("type EmailInput ann@example.com");
			run.Do("type PasswordInput wrong");
			run.Do("tap SignInButton");
			Assert.True(run.WaitFor(() => Texts().Contains("Wrong password.")));
			// A wrong password leaves the player on the e-mail sign-in view with no account
			// stored.
			Assert.True(Shown("Gartenologin"));
			Assert.Null(Account());
			run.Do("tap MessagePopup(Clone)/okButton");
			run.Do("type PasswordInput secret");
			run.Do("tap SignInButton");
			SignedIn(run, "Player p1", false);
		}
	}

	[Fact]
	public void ResetPassword()
	{
		using (var run = AtLoginSelection())
		{
			Post(run, "createAccount", "{\"email\":\"ann@example.com\",\"password\":\"secret\"}");
			run.Do("tap GarteNoButton");
			Assert.True(run.WaitFor(() => Shown("Gartenologin")));
			run.Do("tap ForgotPasswordButton");
			Assert.True(run.WaitFor(() => Shown("ResetPasswordScene")));
			run.Do("type EmailInput ann@example.com");
			run.Do("tap ResetPasswordButton");
			Assert.True(run.WaitFor(() => GameObject.Find("ResetPasswordConfirmation(Clone)/OkButton") != null));
			Assert.Equal(new[] { "ann@example.com" }, run.server.passwordResets);
			run.Do("tap ResetPasswordConfirmation(Clone)/OkButton");
			Assert.True(run.WaitFor(() => Shown("Login")));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Theory]
	[InlineData("FacebookButton", "Local Player")]
	[InlineData("GooglePlusButton", "localplayer")]
	public void SocialSignIn(string button, string displayName)
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap " + button);
			SignedIn(run, displayName, false);
		}
	}

	/// <summary>An anonymous player links Facebook, whose user already has a player of its own: the
	/// conflict popup offers to switch to that player (OK) or to stay (Cancel).</summary>
	[Theory]
	[InlineData("okButton", "Face Book", false)]
	[InlineData("cancelButton", "Player p2", true)]
	public void SocialSignInConflict(string choice, string signedInAs, bool anonymous)
	{
		using (var run = AtLoginSelection())
		{
			// The social user is created on the server first as player p1, so the anonymous player
			// made next becomes Player p2 and the later link finds an owner already there.
			Post(run, "socialLogin", "{\"service\":\"facebook\",\"socialId\":\"1000001\",\"firstName\":\"Face\",\"lastName\":\"Book\"}");
			run.Do("tap AnonymousButton");
			SignedIn(run, "Player p2", true);
			run.PickTourAndName();
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/rankingsButton");
			Assert.True(run.WaitFor(() => Shown("RankingScene")));
			run.Do("tap RankingSceneController/facebookButton");
			Assert.True(run.WaitFor(() => Texts().Contains("This account belongs to Face Book.")));
			// Exceptions raised before the choice are dropped, so the final check in SignedIn
			// covers only what OK or Cancel triggers.
			Runtime.exceptions.Clear();
			run.Do("tap OkContinue(Clone)/" + choice);
			run.Do("wait 3");
			SignedIn(run, signedInAs, anonymous);
		}
	}

	/// <summary>No view of the game has a sign-out button: App.signOut is the settings' call. It
	/// ends on the tour selection (the tutorial is done).</summary>
	[Fact]
	public void SignOut()
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap FacebookButton");
			SignedIn(run, "Local Player", false);
			// Called directly because no view offers sign-out; a signed-in social account ends
			// with no account and no server player id.
			App.Instance().signOut();
			Assert.True(run.WaitFor(() => Account() == null && Shown("TourSelectionMenu")));
			Assert.Null(Server.playerId);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void SignOutWithServerUnreachable_KeepsThePlayer()
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap FacebookButton");
			SignedIn(run, "Local Player", false);
			run.server.Stop();
			run.Do("wait 6");
			App.Instance().signOut();
			Assert.True(run.WaitFor(() => Texts().Contains("Sign-out failed.")));
			// With the server stopped the sign-out fails and the social account stays in place.
			Assert.Equal("Local Player", Account().displayName);
		}
	}

	/// <summary>An anonymous player has no account to leave: sign-out shows the sign-in view.</summary>
	[Fact]
	public void AnonymousSignOut_KeepsThePlayer()
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap AnonymousButton");
			SignedIn(run, "Player p1", true);
			App.Instance().signOut();
			Assert.True(run.WaitFor(() => Shown("AnonymousLogin")));
			Assert.Equal("Player p1", Account().displayName);
		}
	}

	[Fact]
	public void ForcedSignOutOnDecryptionFailure()
	{
		using (var run = AtLoginSelection())
		{
			run.Do("tap AnonymousButton");
			SignedIn(run, "Player p1", true);
			// The stored data was written under another player's key.
			File.WriteAllText(Path.Combine(run.dataDir, "encryption.id"), "someone else");
			// Reading any encrypted setting is enough to reach decryption; its value is not used.
			App.Instance().storeManager.purchaseStore.getPurchaseStore().retrieveSetting("energyDrinkKey");
			Assert.True(run.WaitFor(() => GameObject.Find("ForceLogoutPopup(Clone)/OkButton") != null));
			run.Do("tap ForceLogoutPopup(Clone)/OkButton");
			Assert.True(run.WaitFor(() => Account() == null && Shown("AnonymousLogin")));
			Assert.Null(Server.playerId);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AFailedFacebookLoginIsNotSignedInAfterARestart()
	{
		using (var run = new GameRun())
		{
			Assert.True(run.WaitFor(() => Shown("TutorialGameView")));
			// A new GameRun stops on the tutorial because nobody has played it yet; a cancelled
			// login answer is fed straight to the service.
			App.Instance().storeManager.facebookService.authenticateLoginResponse(SocialService.loginCancelled);
			// After a restart the cancelled login must not have been stored as a signed-in state.
			run.StartAgain("TutorialGameView");
			Assert.False(App.Instance().storeManager.facebookService.isLoggedIn());
		}
	}
}
