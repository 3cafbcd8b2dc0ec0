/*
 * Runs a signed-in game through GameRun and checks store purchases, settings and language, the
 * about pages, coach messages, minimum-version and upgrade handling, downloads, promos and XML
 * requests. Most facts reach the main menu through AtMainMenu, whose optional callback gets the
 * StoreManager before sign-in so stored settings or served files can be set first. Go then taps
 * screen paths, each followed by a wait. Results are read from Runtime.log, Runtime.openedUrls,
 * the fake server's files and requests, and the settings store. Nearly every fact ends by
 * asserting that Runtime.exceptions is empty, so any exception recorded during the run fails the
 * fact.
 */
using System;
using System.Linq;
using Unibill;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>Purchases over the unpaid billing stand-in, settings and
/// language, coach messages, update checks, ads and downloads.</summary>
public class SettingsTests
{
	/// <summary>A player at the main menu (GameRun.StartSignedIn), its transition over.</summary>
	static App AtMainMenu(GameRun run, Action<StoreManager> before = null)
	{
		run.StartSignedIn(before);
		run.Do("wait 1");
		return App.Instance();
	}

	static void Go(GameRun run, params string[] taps)
	{
		// Each tap's reply must start with "tapped", so a path that is missing or hidden fails at
		// that tap instead of at a later assertion; the two-step wait lets the screen the tap
		// opens settle before the next tap.
		foreach (string tap in taps) { Assert.StartsWith("tapped", run.Do("tap " + tap)); run.Do("wait 2"); }
	}

	[Fact]
	public void UnpaidPurchaseGrantsNothingAndATestPurchaseIsVerifiedAndGranted()
	{
		using (var run = new GameRun())
		{
			PurchaseManager purchases = AtMainMenu(run).storeManager.purchaseStore;
			var states = new System.Collections.Generic.List<PurchaseManager.PurchaseState>();
			// States are collected in order, so later asserts can tell the unpaid attempt, at
			// index 0, from the test purchase, at index 1.
			purchases.onItemPurchased.add((Action<PurchaseManager.PurchaseState, string>)((state, id) => states.Add(state)));
			bool? restored = null;
			purchases.onPurchasesRestored.add((Action<bool>)(ok => restored = ok));
			purchases.purchaseItem("cheetah");
			purchases.restorePurchases("racquets");
			run.Do("wait 1");
			Assert.Equal(new[] { PurchaseManager.PurchaseState.Failed }, states);
			Assert.False(restored.Value);
			Assert.False(purchases.isPurchased("cheetah") || purchases.hasPurchasedAnything());
			try
			{
				// The pro pack: its racquet, shoes and kit.
				Unibiller.recordPurchaseForTest((string)AppConfig.IAPIds["M_Propack"], "{\"json\":\"order-1\",\"signature\":\"signed\"}");
				// Waits up to 5 for the second state, which comes only after the server has
				// checked the receipt.
				Assert.True(run.WaitFor(() => states.Count == 2, 5));
			}
			finally { Unibiller.clearTransactions(); }
			Assert.Contains("api/validatePurchase", run.server.requests);
			Assert.Equal(PurchaseManager.PurchaseState.Success, states[1]);
			// A single pro pack purchase grants all three of its ids, while an id outside the pack
			// stays locked.
			Assert.True(purchases.isPurchased("cheetah") && purchases.isPurchased("stickReact") && purchases.isPurchased("M_4"));
			Assert.False(purchases.isPurchased("ultimaGS5"));
			// A purchase of an item at 0.99 is reported to analytics as 99 cents.
			PurchasableItem propack = Unibiller.GetPurchasableItemById((string)AppConfig.IAPIds["M_Propack"]);
			// The price and currency are set only for this log call and are reset in the finally,
			// so the item is not left priced.
			propack.isoCurrencySymbol = "USD";
			propack.priceInLocalCurrency = 0.99m;
			try { GAManager.logPurchase("MainMenu", "Promotion", propack.Id); }
			finally { propack.isoCurrencySymbol = null; propack.priceInLocalCurrency = 0; }
			// 0.99 is logged as 99 USD, so the amount is reported in cents.
			Assert.Contains("GameAnalytics: business Promotion:" + propack.Id + " 99 USD from MainMenu", Runtime.log);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AReceiptTheServerRejectsGrantsNothingAndOffersARetry()
	{
		using (var run = new GameRun())
		{
			PurchaseManager purchases = AtMainMenu(run).storeManager.purchaseStore;
			// An empty json and signature, which the server rejects.
			try { Unibiller.recordPurchaseForTest((string)AppConfig.IAPIds["cheetah"], "{\"json\":\"\",\"signature\":\"\"}"); }
			finally { Unibiller.clearTransactions(); }
			run.Do("wait 1");
			Assert.False(purchases.isPurchased("cheetah"));
			// The rejection shows a popup whose button offers a retry of the verification, and the
			// item stays unpurchased.
			Assert.Contains("OkContinue(Clone)/okButtonText: " + StringsStore.Get("receiptVerificationRetry"), run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void SoundToggleIsStoredAndTheLanguageSwitchChangesTheShownStrings()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			Go(run, "MenuSideBar/openButton");
			// The value is read before the toggle, so the check 1 - sound holds whatever the
			// starting value: 0 becomes 1 and 1 becomes 0.
			double sound = app.storeManager.settingsStore.retrieve("soundToggle");
			Go(run, "MenuSideBar/SideMenuTrainingOptions(Clone)/soundButton");
			Assert.Equal(1 - sound, app.storeManager.settingsStore.retrieve("soundToggle"));
			Assert.Contains("dailyChallengeTimer: Next challenge in", run.Do("show"));
			Go(run, "MenuSideBar/SideMenuTrainingOptions(Clone)/settingsButton", "SettingsMenuController/languageButton",
				"SelectLanguageController/french", "SelectLanguageController/backButton", "SettingsMenuController/backButton");
			Assert.True(On("MainMenu"));
			// The same timer line now reads in French, which shows that the language switch
			// reloads the main menu's strings.
			Assert.Contains("dailyChallengeTimer: Prochain défi dans", run.Do("show"));
			// French is stored as language index 1.
			Assert.Equal(1, app.storeManager.settingsStore.retrieve("appLanguageIndex"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void NotificationsTurnOffAboutGoesBackAndTheRatingPromptSendsFeedbackMail()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			Go(run, "MenuSideBar/openButton", "MenuSideBar/SideMenuTrainingOptions(Clone)/settingsButton",
				"SettingsMenuController/notificationsButton", "OkContinue(Clone)/okButton");
			Assert.Equal(0, app.storeManager.settingsStore.retrieve("pushNotificationStatus"));
			// Turning notifications off also clears the push id in the player's record on the
			// server.
			Assert.Contains("\"pushPlayerId\":\"\"", run.server.Player(app.storeManager.accountStore.retrievePlayer().playerId));
			Go(run, "SettingsMenuController/disclaimerButton");
			Assert.True(On("AboutMenu"));
			Go(run, "AboutMenuController/backButton", "SettingsMenuController/backButton");
			// The prompt is shown directly, without the conditions that usually lead to it.
			app.checkAndDisplayRatingPrompt();
			Go(run, "RatingMessagePopup(Clone)/noButton", "RatingMessagePopup(Clone)/feedbackButton");
			Assert.True(On("MainMenu"));
			// Single also checks that exactly one URL was opened, the mailto: feedback mail.
			Assert.StartsWith("mailto:", Runtime.openedUrls.Single());
			Assert.Equal(1, app.storeManager.settingsStore.retrieve("timesRatingShown"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AboutShowsTheCreditsOrTheDisclaimer()
	{
		using (var run = new GameRun())
		{
			AtMainMenu(run);
			Go(run, "MenuSideBar/openButton", "MenuSideBar/SideMenuTrainingOptions(Clone)/settingsButton", "SettingsMenuController/creditsButton");
			// Credits and disclaimer share the same aboutText field and differ only in the text it
			// shows.
			Assert.Contains("AboutMenuController/aboutText: Made by a small team", run.Do("show"));
			Go(run, "AboutMenuController/backButton", "SettingsMenuController/disclaimerButton");
			Assert.Contains("AboutMenuController/aboutText: Prices include taxes", run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>The coach's welcome on the first main menu asks for a tour: its button opens the
	/// tours' schedule.</summary>
	[Fact]
	public void TheCoachsWelcomeOpensTheToursSchedule()
	{
		using (var run = new GameRun())
		{
			// A first sign-in, so the coach's welcome mail is shown on the first main menu.
			run.SignInFirstTime();
			run.Do("wait 1");
			string shown = run.Do("show");
			Assert.Contains("EmailMessagePopup(Clone)/fromText: Coach Sam", shown);
			Assert.Contains("EmailMessagePopup(Clone)/messageText: Well done, training is over. Time to enter your first tour event!", shown);
			Go(run, "EmailMessagePopup(Clone)/actionButton");
			Assert.True(run.WaitFor(() => On("TourScheduleMenu")));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AMinimumVersionAboveTheBuildsBlocksPracticeWithTheUpdatePrompt()
	{
		using (var run = new GameRun())
		{
			// Set before sign-in: the google entry asks for training 9.0, above the build's 2.1.1,
			// and for tour 2.1.1, equal to it, so practice is blocked while tours stay open.
			App app = AtMainMenu(run, stores => run.server.files["minVersions.json"] =
				"[{\"store\":\"apple\",\"minVersion\":{}},{\"store\":\"google\",\"minVersion\":{\"training\":\"9.0\",\"tour\":\"2.1.1\"}}]");
			Assert.True(run.WaitFor(() => !app.storeManager.minVersionStore.isPracticeModeEnabled, 5));
			Assert.True(app.storeManager.minVersionStore.isTourModeEnabled);
			// A player below the first training level: the tour tile offers practice instead.
			app.storeManager.settingsStore.store("tutorialCompleted", 0);
			// The dispatch runs while tutorialCompleted is 0; the flag is set back to 1 before the
			// taps.
			app.storeManager.trainingService.progressFetch.dispatch(true);
			app.storeManager.settingsStore.store("tutorialCompleted", 1);
			Go(run, "Scroller/contentContainer/menuTour/uiItem", "TourLockedOverlay(Clone)/okButton");
			Assert.True(On("UpdateGame"));
			Go(run, "UpdateGameController/updateButton", "UpdateGameController/backButton");
			// Update opens the store link, and back returns to the main menu.
			Assert.StartsWith("market://", Runtime.openedUrls.Single());
			Assert.True(run.WaitFor(() => On("MainMenu")));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AnUpgradeFromAnOldBuildGivesItsDrinksAndSendsTheNewVersion()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run, stores =>
			{
				// 2.0.2 is older than the build's 2.1.1, so the upgrade path runs at sign-in.
				stores.settingsStore.storeString("userBuildVersion", "2.0.2");
				stores.progressStore.storeTournamentResults(new System.Collections.Generic.List<TournamentResult> {
					new TournamentResult { playerId = "m01", seasonId = 1, tournamentId = 1 }, new TournamentResult { playerId = "m02", seasonId = 1, tournamentId = 2 } });
			});
			// The two stored tournament results make the upgrade give two drinks, shown as 2 in
			// place of %%NUM%%.
			Assert.Contains("EmailMessagePopup(Clone)/messageText: " + StringsStore.Get("freeDrinksOnUpdateMsg").Replace("%%NUM%%", "2"), run.Do("show"));
			// The first main menu's free drink and the upgrade's two.
			Assert.Equal(3, app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
			Assert.Equal("2.1.1", app.storeManager.settingsStore.retrieveString("userBuildVersion"));
			// The new build version reaches the server's player record asynchronously, hence the
			// wait.
			Assert.True(run.WaitFor(() => (run.server.Player(app.storeManager.accountStore.retrievePlayer().playerId) ?? "").Contains("\"buildVersion\":\"2.1.1\""), 5));
			Assert.Equal(1, app.storeManager.settingsStore.retrieve("toursDownloadDisabled"));
			// Two tour players' stats stay their own through the upgrade's id repair.
			Assert.Equal(new[] { "m01", "m02" }, app.storeManager.progressStore.getAllPlayerIdsFromTourStats().Where(id => id.StartsWith("m0")).OrderBy(id => id));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void DownloaderFetchesAServedFileAndReportsAMissingOneFailed()
	{
		using (var run = new GameRun())
		{
			// One served file and one that is not served, so both the complete and the failed
			// events are checked in a single wait.
			run.server.files["notes.txt"] = "served text";
			object got = null;
			bool failed = false;
			var downloader = new Downloader();
			downloader.complete.add((Action<object>)(o => got = o));
			downloader.download(AppConfig.staticConfigsDomain() + "notes.txt");
			var missing = new Downloader();
			missing.failed.add((Action)(() => failed = true));
			missing.download(AppConfig.staticConfigsDomain() + "missing.txt");
			Assert.True(run.WaitFor(() => got != null && failed, 5));
			// complete hands over the served body as a string.
			Assert.Equal("served text", got);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void APromoFromTheServerBecomesAMainMenuTile()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run, stores =>
			{
				run.server.files["promos.json"] = "[{\"campaign\":\"spring\",\"colour\":\"FF0000\",\"images\":{\"en\":\"" + AppConfig.staticConfigsDomain() +
					"spring.png\"},\"link\":\"market://details?id=spring\",\"redirects\":false,\"startTime\":0,\"endTime\":2000000000}]";
				// promosDownloaded is reset before sign-in.
				stores.settingsStore.store("promosDownloaded", 0);
			});
			Assert.True(run.WaitFor(() => app.storeManager.promoStore.retrieveCurrent() != null, 5));
			Go(run, "MenuSideBar/openButton", "MenuSideBar/SideMenuTrainingOptions(Clone)/settingsButton", "SettingsMenuController/backButton");
			Assert.True(On("MainMenu") && GameObject.Find("Scroller/contentContainer/menuPromo"));
			// The promo's image was requested from the server.
			Assert.Contains("spring.png", run.server.requests);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AMinVersionsAnswerThatIsNoListKeepsTheVersionsAndTheNextIsFetched()
	{
		using (var run = new GameRun())
		{
			// An object in place of a list.
			run.server.files["minVersions.json"] = "{\"store\":\"google\"}";
			MinVersionService service = new MinVersionService(new MinVersionStore(null));
			int completed = 0;
			service.minVersionsDownloadComplete.add((Action)(() => completed++));
			service.getMinVersionDetails();
			Assert.True(run.WaitFor(() => completed == 1, 5));
			// The second call completes too, so a bad answer does not block a later fetch.
			service.getMinVersionDetails();
			Assert.True(run.WaitFor(() => completed == 2, 5));
		}
	}

	[Fact]
	public void ADueDownloadAsksOnlyForWhatChangedSinceTheLastOne()
	{
		using (var run = new GameRun())
		{
			// No sign-in here: the stores are taken once the tutorial view is showing.
			Assert.True(run.WaitFor(() => On("TutorialGameView")));
			StoreManager stores = App.Instance().storeManager;
			// The served players and English strings are older than the last download, a day and more ago.
			string[] files = Array.ConvertAll(new[] { "players.db.sql", "en.db.sql" }, file => System.IO.Path.Combine(Application.streamingAssetsPath, file));
			DateTime[] written = Array.ConvertAll(files, System.IO.File.GetLastWriteTimeUtc);
			try
			{
				foreach (string file in files)
					System.IO.File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddDays(-10));
				stores.settingsStore.store("playersDownloaded", timestamp.now() - 2 * 86400);
				stores.settingsStore.store("languageDownloadeden", timestamp.now() - 2 * 86400);
				stores.playersStore.downloadPlayersIfDue();
				stores.stringsStore.downloadLanguageIfDue();
				foreach (string url in new[] { "players.db?q=1399468450", "languages/en.db" })
					Assert.True(run.WaitFor(() => Runtime.log.Contains("File not modified status after download failed: " + AppConfig.staticConfigsDomain() + url), 5), url);
			}
			finally
			{
				// The original write times are restored even when a wait fails, so the
				// StreamingAssets files keep their dates for other runs.
				for (int i = 0; i < files.Length; i++)
					System.IO.File.SetLastWriteTimeUtc(files[i], written[i]);
			}
		}
	}

	[Fact]
	public void AnXmlRequestReportsAMissingFileFailedAndAnUnchangedOneNotChanged()
	{
		using (var run = new GameRun())
		{
			bool failed = false, completed = false, notChanged = false;
			XmlRequest missing = new XmlRequest();
			missing.failed.add((Action)(() => failed = true));
			missing.complete.add((Action<object>)(o => completed = true));
			// default(DateTime) sends no earlier time, so the missing file can only fail.
			missing.load(AppConfig.staticConfigsDomain() + "missing.xml", "GET", default(DateTime));
			XmlRequest unchanged = new XmlRequest();
			unchanged.complete.add((Action<object>)(o => completed = true));
			unchanged.notChanged.add((Action)(() => notChanged = true));
			// Asking with the current time makes the served ratings.json count as unchanged.
			unchanged.load(AppConfig.staticConfigsDomain() + "ratings.json", "GET", DateTime.UtcNow);
			Assert.True(run.WaitFor(() => failed && notChanged, 5));
			// Neither request reaches complete: one fails, and the other ends in notChanged.
			Assert.False(completed);
		}
	}
}
