/*
 * Exercises the settings, strings, purchase and players stores against real database files. Each
 * test calls freshDataFolder first: it points GAME_DATA_DIR at a new temporary folder and builds
 * the bundled databases there, so tests never share files. openSettings opens the settings and
 * strings stores as the game does, and reopening after closing the connection shows what survives
 * on disk. Tests that change a shared setting (the language index, the current culture, the
 * decryption event) undo it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

/// <summary>The stores over their databases: settings kept across a reopen,
/// strings with their fallback language, and the purchases encrypted under the player's id.</summary>
public class StoresTests
{
	/// <summary>A fresh data folder with the bundled databases built in it.</summary>
	static string freshDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "stores-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// Stores find their folder through this variable, so it must be set before DBScript builds
		// the databases and before any store opens.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		new DBScript().init();
		return dir;
	}

	/// <summary>A settings store opened as StoreManager opens it (language set from it).</summary>
	static SettingsStore openSettings()
	{
		App app = App.Instance();
		// A new StoreManager replaces the App's, so each open starts from stores linked only to
		// this data folder.
		app.storeManager = new StoreManager();
		SettingsStore settings = new SettingsStore();
		app.storeManager.settingsStore = settings;
		// The strings store is attached before initialise, since initialising the settings sets
		// the language from them.
		app.storeManager.stringsStore = new StringsStoreSqlite(settings);
		settings.initialise();
		return settings;
	}

	[Fact]
	public void SettingsAreKeptAcrossAReopenWithTheDefaultsMerged()
	{
		freshDataFolder();
		SettingsStore settings = openSettings();
		settings.store("matchesPlayed", 4);
		settings.store("soundVolume", 0.5);
		settings.storeString("userBuildVersion", "2.1.1");
		// The connection is closed before reopening so the second store reads what was written to
		// the file.
		settings.connection.Close();

		SettingsStore reopened = openSettings();
		Assert.Equal(4, reopened.retrieve("matchesPlayed"));
		Assert.Equal(0.5, reopened.retrieve("soundVolume"));
		Assert.Equal("2.1.1", reopened.retrieveString("userBuildVersion"));
		// Defaults fill what was never stored and leave what was.
		Assert.Equal(7, reopened.retrieve("racquetMenuPosition"));
		Assert.False(string.IsNullOrEmpty(reopened.retrieveString("deviceId")));
		reopened.connection.Close();
	}

	[Fact]
	public void StringsFallBackToTheFallbackLanguage()
	{
		string dir = freshDataFolder();
		// Index 1 selects French; it is set back to 0 in finally because App is one instance
		// shared by every test.
		App.Instance()._appLanguageIndex = 1;
		try
		{
			StringsStoreSqlite strings = new StringsStoreSqlite(new SettingsStore());
			strings.initialise();
			Assert.Equal("fr", strings.getDeviceLanguage());
			Assert.Equal("Annuler", StringsStore.Get("cancel"));
			// French has no row of its own for "scorecardAces": the English one is shown.
			SqliteDatabase fr = new SqliteDatabase(Path.Combine(dir, "fr.db"));
			// Querying fr.db directly proves the key is absent in French, so the English answer
			// below comes from the fallback and not from a French row.
			Assert.Empty(fr.ExecuteQuery("SELECT value FROM strings WHERE id = :id", new Dictionary<string, object> { { ":id", "scorecardAces" } }).Rows);
			fr.Close();
			Assert.Equal("Aces", StringsStore.Get("scorecardAces"));
			// A key no language has shows as itself.
			Assert.Equal("noSuchKey", StringsStore.Get("noSuchKey"));
			strings.dispose();
		}
		finally
		{
			App.Instance()._appLanguageIndex = 0;
		}
	}

	[Fact]
	public void EncryptedPurchasesReadBackForTheSamePlayer()
	{
		string dir = freshDataFolder();
		EncryptionHelper.SetPlayerId("player-1");
		PurchaseStoreEncryptedDb store = new PurchaseStoreEncryptedDb(null);
		store.purchase("cheetah");
		store.storeSetting("energyDrinkKey", 3);
		store.storeTourRecord(new TourRecord("5", "2"));

		// A second store over the same file, under the same player id, must decrypt what the first
		// one wrote.
		PurchaseStoreEncryptedDb reopened = new PurchaseStoreEncryptedDb(null);
		Assert.True(reopened.isPurchased("cheetah"));
		Assert.False(reopened.isPurchased("proPower"));
		Assert.Equal(3, reopened.retrieveSetting("energyDrinkKey"));
		Assert.Equal("5", reopened.retrieveTourRecord().tournamentId);
		// One purchase is enough to set purchaseMade.
		Assert.True((bool)reopened.purchaseMade);
		// Nothing is stored in plain text.
		Assert.DoesNotContain("cheetah", File.ReadAllText(Path.Combine(dir, StoreConfig.purchaseDb)));
	}

	[Fact]
	public void DecryptionFailedIsRaisedWhenStoredDataDoesNotDecrypt()
	{
		freshDataFolder();
		EncryptionHelper.SetPlayerId("player-1");
		new PurchaseStoreEncryptedDb(null).purchase("cheetah");

		int failures = 0;
		// DecryptionFailed is static, so the handler is removed in finally to keep it from
		// counting in other tests.
		Action onFailure = () => failures++;
		EncryptionHelper.DecryptionFailed += onFailure;
		try
		{
			EncryptionHelper.SetPlayerId("player-2");
			// Under another player's id the stored purchase cannot be decrypted, so it reads as
			// not bought while the event fires at least once.
			Assert.False(new PurchaseStoreEncryptedDb(null).isPurchased("cheetah"));
			Assert.True(failures > 0);
		}
		finally
		{
			EncryptionHelper.DecryptionFailed -= onFailure;
		}
	}

	[Fact]
	public void AFractionIsKeptUnderALocaleWithADecimalComma()
	{
		freshDataFolder();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formats 0.5 as "0,5", so the round trip shows that storing and reading a fraction
		// do not depend on the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			openSettings().store("soundVolume", 0.5);
			Assert.Equal(0.5, openSettings().retrieve("soundVolume"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void APracticeMatchReadsEveryAttributeItAdds()
	{
		freshDataFolder();
		PlayersStore players = new PlayersStore(null);
		// The first partial match for practice as youMale must come back with both its id and its
		// smash speed read from the database.
		MatchConfig timing = players.retrievePartialMatch("practice", "youMale")[0];
		Assert.Equal("timing-novice", timing.id);
		Assert.Equal(0.5, timing.smashSpeed);
		players.dispose();
	}
}
