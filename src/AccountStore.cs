/*
 * Keeps the signed-in player in account.db through StoreDatabase. The constructor creates three
 * tables: players, avatars keyed by player and gender, and followed players. signedIn reads the
 * player row once and caches it in _playerAccount with loaded set. After that, savePlayer,
 * markPlayerOfflineAnonymous and flush replace the cache directly instead of querying again. Every
 * change to a player goes through savePlayerRow, which clears loggedIn on all rows before writing
 * the account with loggedIn = 1. Avatars are written per gender, with colours stored as hex text
 * and turned back into colours on load.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The signed-in player, kept in account.db: the player row (names, versions, coach, gender and
/// local flags), one avatar per player and gender, and the players the user follows. Only one
/// player is signed in at a time (loggedIn = 1); playerAccount caches it.
/// </summary>
[Serializable]
public class AccountStore
{
	/// <summary>
	/// May be null; userConfig and updateEnergyDrinkCount check it before use.
	/// </summary>
	private StoreManager storeManager;

	private readonly StoreDatabase db = new StoreDatabase(StoreConfig.accountDb);

	/// <summary>
	/// Filled by signedIn and only meaningful once loaded is true; null then means nobody is signed
	/// in.
	/// </summary>
	private PlayerAccount _playerAccount;

	/// <summary>
	/// Handed out by playerAccount while nobody is signed in; it is never written to the database,
	/// and flush clears it.
	/// </summary>
	private PlayerAccount localPlayer;

	/// <summary>
	/// Never set back to false, so the players table is read at most once per instance. After flush
	/// the cache stays null until savePlayer or markPlayerOfflineAnonymous sets it.
	/// </summary>
	private bool loaded;

	/// <summary>
	/// The user's attributes once training bonuses are applied (TrainingService sets it); until it
	/// has, TrainingService works them out afresh on each read.
	/// </summary>
	public virtual PlayerConfig userConfig
	{
		get
		{
			// With no storeManager or no trainingService, the null stored config is returned as it
			// is.
			if (playerAccount.userConfig == null && storeManager != null && storeManager.trainingService != null)
				return storeManager.trainingService.enhancePlayerAttributes(null);
			return playerAccount.userConfig;
		}
		// Sets the config on whatever playerAccount returns, so before sign-in it lands on the
		// local player. savePlayer does not carry it over from that player.
		set { playerAccount.userConfig = value; }
	}

	public AccountStore(StoreManager storeManager)
	{
		this.storeManager = storeManager;
		// IF NOT EXISTS lets the constructor run on every start without touching existing rows or
		// changing existing table layouts.
		db.query("CREATE TABLE IF NOT EXISTS players ( playerId TEXT PRIMARY KEY, loggedIn INTEGER, displayName TEXT, firstName TEXT, lastName TEXT, " +
			"buildVersion TEXT, installedVersion TEXT, coach TEXT, playerGender TEXT, isAnonymous INTEGER, isOffline INTEGER, isGarteNo INTEGER, " +
			"switchTourSyncRequired INTEGER, displayNameSyncRequired INTEGER )");
		// The key (playerId, gender) keeps one avatar per gender, so saveAvatar's REPLACE
		// overwrites the earlier avatar of the same gender.
		db.query("CREATE TABLE IF NOT EXISTS avatars ( playerId TEXT, gender TEXT, clothes TEXT, racquet TEXT, shoes TEXT, syncRequired INTEGER, " +
			"female INTEGER, leftHanded INTEGER, twoHandedBackhand INTEGER, hairStyle TEXT, headGear TEXT, skinColour TEXT, hairColour TEXT, " +
			"hatColour TEXT, kitColour TEXT, kitSecondaryColour TEXT, racquetLowColour TEXT, racquetHighColour TEXT, PRIMARY KEY (playerId, gender) )");
		// One row per friend of a player; insertFollowedPlayer's REPLACE updates an existing
		// friend instead of adding a second row.
		db.query("CREATE TABLE IF NOT EXISTS followedPlayers ( playerId TEXT, friendId TEXT, displayName TEXT, firstName TEXT, lastName TEXT, rank INTEGER, PRIMARY KEY (playerId, friendId) )");
	}

	/// <summary>
	/// The signed-in player; before anyone signs in (the first run's tutorial), a local player with
	/// no id and a plain avatar, kept in memory only.
	/// </summary>
	public virtual PlayerAccount playerAccount
	{
		get
		{
			// The first read here triggers the one-time load.
			if (signedIn != null)
				return signedIn;
			if (localPlayer == null)
			{
				localPlayer = new PlayerAccount();
				// An empty id, the same value savePlayerRow and the queries use in place of a null
				// id.
				localPlayer.playerId = string.Empty;
				localPlayer.avatar = new STAvatar();
			}
			return localPlayer;
		}
	}

	/// <summary>
	/// The signed-in player, or null.
	/// </summary>
	private PlayerAccount signedIn
	{
		get
		{
			if (!loaded)
			{
				_playerAccount = load();
				loaded = true;
			}
			return _playerAccount;
		}
	}

	public virtual PlayerAccount isLoggedIn()
	{
		return signedIn;
	}

	public virtual PlayerAccount retrievePlayer()
	{
		return playerAccount;
	}

	public virtual STAvatar retrievePlayerAvatar()
	{
		return playerAccount.avatar;
	}

	private PlayerAccount load()
	{
		// savePlayerRow keeps at most one row with loggedIn = 1, so only the first row is read.
		DataTable table = db.query("SELECT * FROM players WHERE loggedIn = 1");
		if (table.Rows.Count == 0)
			return null;
		DataRow row = table.Rows[0];
		PlayerAccount account = new PlayerAccount();
		account.playerId = DBScript.toStr(row["playerId"]);
		account.displayName = DBScript.toStr(row["displayName"]);
		account.firstName = DBScript.toStr(row["firstName"]);
		account.lastName = DBScript.toStr(row["lastName"]);
		account.buildVersion = DBScript.toStr(row["buildVersion"]);
		account.installedVersion = DBScript.toStr(row["installedVersion"]);
		account.coach = DBScript.toStr(row["coach"]);
		account.playerGender = DBScript.toStr(row["playerGender"]);
		account.isAnonymous = DBScript.toBool(row["isAnonymous"]);
		account.isOffline = DBScript.toBool(row["isOffline"]);
		account.isGarteNo = DBScript.toBool(row["isGarteNo"]);
		account.switchTourSyncRequired = DBScript.toBool(row["switchTourSyncRequired"]);
		account.displayNameSyncRequired = DBScript.toBool(row["displayNameSyncRequired"]);
		// If the gender is empty and no avatar matched it, any avatar of the player is taken. For
		// example, gender "" matches no row, because saveAvatar writes only "male" or "female", so
		// the null-gender lookup is used.
		account.avatar = loadAvatar(account.playerId, account.playerGender);
		if (account.avatar == null && string.IsNullOrEmpty(account.playerGender))
			account.avatar = loadAvatar(account.playerId, null);
		return account;
	}

	private void savePlayerRow(PlayerAccount account)
	{
		// Clearing every row first leaves the account written next as the only signed-in one.
		db.query("UPDATE players SET loggedIn = 0");
		// REPLACE keyed on playerId overwrites the player's earlier row. A null id is stored as
		// empty, so all id-less players share one row.
		db.query("REPLACE INTO players (playerId, loggedIn, displayName, firstName, lastName, buildVersion, installedVersion, coach, playerGender, " +
			"isAnonymous, isOffline, isGarteNo, switchTourSyncRequired, displayNameSyncRequired) VALUES (:playerId, 1, :displayName, :firstName, " +
			":lastName, :buildVersion, :installedVersion, :coach, :playerGender, :isAnonymous, :isOffline, :isGarteNo, :switchTourSyncRequired, " +
			":displayNameSyncRequired)",
			":playerId", account.playerId ?? string.Empty, ":displayName", account.displayName, ":firstName", account.firstName,
			":lastName", account.lastName, ":buildVersion", account.buildVersion, ":installedVersion", account.installedVersion,
			":coach", account.coach, ":playerGender", account.playerGender, ":isAnonymous", account.isAnonymous, ":isOffline", account.isOffline,
			":isGarteNo", account.isGarteNo, ":switchTourSyncRequired", account.switchTourSyncRequired,
			":displayNameSyncRequired", account.displayNameSyncRequired);
	}

	/// <summary>
	/// Signs the player in: keeps what the server sent, with the avatar it sent (else the one stored
	/// for that player), and moves the encrypted purchases to the player's id.
	/// </summary>
	public virtual void savePlayer(STPlayer player)
	{
		// Read before anything is written, so the earlier account can pass on its local-only
		// fields.
		PlayerAccount previous = signedIn;
		PlayerAccount account = new PlayerAccount();
		account.playerId = player.playerId;
		account.displayName = player.displayName;
		account.firstName = player.firstName;
		account.lastName = player.lastName;
		account.buildVersion = player.buildVersion;
		account.installedVersion = player.installedVersion;
		account.coach = player.coach;
		account.isAnonymous = player.isAnonymous;
		// Gender comes from the server if present, otherwise from the avatar's female flag,
		// otherwise it stays null and may be taken from the earlier account below.
		account.playerGender = !string.IsNullOrEmpty(player.playerGender) ? player.playerGender
			: (player.avatar != null ? (player.avatar.female ? "female" : "male") : null);
		// Local flags and the trained config carry over only when the same id signs in again. A
		// different id starts with them false or null, and isOffline always starts false here.
		if (previous != null && previous.playerId == player.playerId)
		{
			account.isGarteNo = previous.isGarteNo;
			account.switchTourSyncRequired = previous.switchTourSyncRequired;
			account.userConfig = previous.userConfig;
			if (string.IsNullOrEmpty(account.playerGender))
				account.playerGender = previous.playerGender;
		}
		// The row is written before the cache is replaced, so a new instance's load returns this
		// player.
		savePlayerRow(account);
		if (player.avatar != null)
			saveAvatar(account.playerId, player.avatar);
		// When playerGender is null, loadAvatar matches any stored avatar of the player.
		account.avatar = (player.avatar != null) ? player.avatar : loadAvatar(account.playerId, account.playerGender);
		// Setting the cache and loaded directly avoids reading back the row just written.
		_playerAccount = account;
		loaded = true;
		EncryptionHelper.CheckAndSetPlayerId(account.playerId);
	}

	/// <summary>
	/// Keeps the energy drink count the server holds for the player in the encrypted store.
	/// </summary>
	public virtual void updateEnergyDrinkCount(STPlayer player)
	{
		// If the manager, the purchase store or its inner store is missing, the count is dropped,
		// not kept for later.
		PurchaseStore store = (storeManager != null && storeManager.purchaseStore != null) ? storeManager.purchaseStore.getPurchaseStore() : null;
		if (store != null)
			store.storeSetting("energyDrinkKey", player.energyDrinks);
	}

	/// <summary>
	/// Marks the player as anonymous and/or playing offline; with nobody signed in, signs in a
	/// local player with no id yet.
	/// </summary>
	public virtual void markPlayerOfflineAnonymous(bool anonymous, bool offline)
	{
		markPlayerOfflineAnonymous(anonymous, offline, false);
	}

	/// <summary>
	/// garteNo can only set isGarteNo to true; passing false leaves the earlier value.
	/// </summary>
	public virtual void markPlayerOfflineAnonymous(bool anonymous, bool offline, bool garteNo)
	{
		PlayerAccount account = signedIn;
		// With nobody signed in, a new id-less account becomes the cached signed-in player, so
		// later updates and updateAccount apply to it.
		if (account == null)
		{
			account = new PlayerAccount();
			account.playerId = string.Empty;
			_playerAccount = account;
		}
		account.isAnonymous = anonymous;
		account.isOffline = offline;
		if (garteNo)
			account.isGarteNo = true;
		savePlayerRow(account);
	}

	public virtual void updatePlayerGarteNoStatus(bool isGarteNo)
	{
		updateAccount(delegate(PlayerAccount a) { a.isGarteNo = isGarteNo; });
	}

	public virtual void updatePlayerDisplayName(string displayName)
	{
		// displayNameSyncRequired flags the change; markDisplayNameSyncingRequired(false) clears
		// it.
		updateAccount(delegate(PlayerAccount a) { a.displayName = displayName; a.displayNameSyncRequired = true; });
	}

	public virtual void updatePlayerName(string firstName, string lastName)
	{
		updateAccount(delegate(PlayerAccount a) { a.firstName = firstName; a.lastName = lastName; a.displayNameSyncRequired = true; });
	}

	public virtual void markDisplayNameSyncingRequired(bool required)
	{
		updateAccount(delegate(PlayerAccount a) { a.displayNameSyncRequired = required; });
	}

	public virtual void updatePlayerCoach(string tier)
	{
		updateAccount(delegate(PlayerAccount a) { a.coach = tier; });
	}

	/// <summary>
	/// Shared by the single-field updaters. It does nothing while only the in-memory local player
	/// exists; otherwise it changes the cached account and rewrites its whole row.
	/// </summary>
	private void updateAccount(Action<PlayerAccount> change)
	{
		PlayerAccount account = signedIn;
		if (account == null)
			return;
		change(account);
		savePlayerRow(account);
	}

	/// <summary>
	/// Keeps the avatar as the signed-in player's avatar for its gender.
	/// </summary>
	public virtual void savePlayerAvatar(STAvatar avatar)
	{
		PlayerAccount account = signedIn;
		if (account == null || avatar == null)
			return;
		account.avatar = avatar;
		// The gender follows the avatar, so switchAvatar and load later look up this same gender
		// row.
		account.playerGender = avatar.female ? "female" : "male";
		savePlayerRow(account);
		saveAvatar(account.playerId, avatar);
	}

	public virtual void markAvatarSyncingRequired(bool required)
	{
		// The avatar comes through playerAccount, but the signedIn check below means the local
		// player's avatar is never marked.
		STAvatar avatar = retrievePlayerAvatar();
		if (avatar == null || signedIn == null)
			return;
		avatar.syncRequired = required;
		// saveAvatar rewrites the whole avatar, so any other in-memory edits to it are stored too.
		saveAvatar(signedIn.playerId, avatar);
	}

	/// <summary>
	/// The signed-in player's stored avatar for a gender ("male" or "female"), or null.
	/// </summary>
	public virtual STAvatar loadAvatarFromDb(string gender)
	{
		return (signedIn != null) ? loadAvatar(signedIn.playerId, gender) : null;
	}

	/// <summary>
	/// Makes the player female (or male) and their stored avatar of that gender the current one.
	/// </summary>
	public virtual void switchAvatar(bool female)
	{
		PlayerAccount account = signedIn;
		if (account == null)
			return;
		account.playerGender = female ? "female" : "male";
		// If no avatar of that gender is stored, account.avatar is left as it was and only the
		// gender and the row are saved.
		STAvatar avatar = loadAvatar(account.playerId, account.playerGender);
		if (avatar != null)
			account.avatar = avatar;
		savePlayerRow(account);
	}

	private STAvatar loadAvatar(string playerId, string gender)
	{
		// A null gender matches any gender. With two rows, the one returned is whichever the
		// database yields first, since there is no ORDER BY.
		DataTable table = (gender == null)
			? db.query("SELECT * FROM avatars WHERE playerId = :playerId", ":playerId", playerId ?? string.Empty)
			: db.query("SELECT * FROM avatars WHERE playerId = :playerId AND gender = :gender", ":playerId", playerId ?? string.Empty, ":gender", gender);
		if (table.Rows.Count == 0)
			return null;
		DataRow row = table.Rows[0];
		STAvatar avatar = new STAvatar();
		avatar.clothes = DBScript.toStr(row["clothes"]);
		avatar.racquet = DBScript.toStr(row["racquet"]);
		avatar.shoes = DBScript.toStr(row["shoes"]);
		avatar.syncRequired = DBScript.toBool(row["syncRequired"]);
		avatar.female = DBScript.toBool(row["female"]);
		avatar.leftHanded = DBScript.toBool(row["leftHanded"]);
		avatar.twoHandedBackhand = DBScript.toBool(row["twoHandedBackhand"]);
		avatar.hairStyle = DBScript.toStr(row["hairStyle"]);
		avatar.headGear = DBScript.toStr(row["headGear"]);
		// saveAvatar stores colours as hex text; they are converted back to colours here.
		avatar.skinColour = STCommon.HexToRGB(DBScript.toStr(row["skinColour"]));
		avatar.hairColour = STCommon.HexToRGB(DBScript.toStr(row["hairColour"]));
		avatar.hatColour = STCommon.HexToRGB(DBScript.toStr(row["hatColour"]));
		avatar.kitColour = STCommon.HexToRGB(DBScript.toStr(row["kitColour"]));
		avatar.kitSecondaryColour = STCommon.HexToRGB(DBScript.toStr(row["kitSecondaryColour"]));
		avatar.racquetLowColour = STCommon.HexToRGB(DBScript.toStr(row["racquetLowColour"]));
		avatar.racquetHighColour = STCommon.HexToRGB(DBScript.toStr(row["racquetHighColour"]));
		return avatar;
	}

	private void saveAvatar(string playerId, STAvatar avatar)
	{
		// The gender key comes from avatar.female, so a female avatar always goes to the "female"
		// row, whatever playerGender holds.
		db.query("REPLACE INTO avatars (playerId, gender, clothes, racquet, shoes, syncRequired, female, leftHanded, twoHandedBackhand, hairStyle, " +
			"headGear, skinColour, hairColour, hatColour, kitColour, kitSecondaryColour, racquetLowColour, racquetHighColour) VALUES (:playerId, " +
			":gender, :clothes, :racquet, :shoes, :syncRequired, :female, :leftHanded, :twoHandedBackhand, :hairStyle, :headGear, :skinColour, " +
			":hairColour, :hatColour, :kitColour, :kitSecondaryColour, :racquetLowColour, :racquetHighColour)",
			":playerId", playerId ?? string.Empty, ":gender", avatar.female ? "female" : "male", ":clothes", avatar.clothes,
			":racquet", avatar.racquet, ":shoes", avatar.shoes, ":syncRequired", avatar.syncRequired, ":female", avatar.female,
			":leftHanded", avatar.leftHanded, ":twoHandedBackhand", avatar.twoHandedBackhand, ":hairStyle", avatar.hairStyle,
			":headGear", avatar.headGear, ":skinColour", STCommon.RGBAToHex(avatar.skinColour), ":hairColour", STCommon.RGBAToHex(avatar.hairColour),
			":hatColour", STCommon.RGBAToHex(avatar.hatColour), ":kitColour", STCommon.RGBAToHex(avatar.kitColour),
			":kitSecondaryColour", STCommon.RGBAToHex(avatar.kitSecondaryColour), ":racquetLowColour", STCommon.RGBAToHex(avatar.racquetLowColour),
			":racquetHighColour", STCommon.RGBAToHex(avatar.racquetHighColour));
	}

	public virtual void insertFollowedPlayer(STFriend friend)
	{
		if (signedIn == null || friend == null)
			return;
		// Rows are stored under the signed-in player's id (empty if none), so each player has
		// their own list.
		db.query("REPLACE INTO followedPlayers (playerId, friendId, displayName, firstName, lastName, rank) VALUES (:playerId, :friendId, :displayName, " +
			":firstName, :lastName, :rank)", ":playerId", signedIn.playerId ?? string.Empty, ":friendId", friend.playerId,
			":displayName", friend.displayName, ":firstName", friend.firstName, ":lastName", friend.lastName, ":rank", friend.rank);
	}

	public virtual void deletePlayerWithPlayerId(string playerId)
	{
		// This method never deletes the signed-in player's own rows; flush removes those.
		if (signedIn != null && signedIn.playerId == playerId)
			return;
		db.query("DELETE FROM players WHERE playerId = :playerId", ":playerId", playerId ?? string.Empty);
		db.query("DELETE FROM avatars WHERE playerId = :playerId", ":playerId", playerId ?? string.Empty);
		db.query("DELETE FROM followedPlayers WHERE playerId = :playerId", ":playerId", playerId ?? string.Empty);
	}

	/// <summary>
	/// Signs out: forgets every player, avatar and followed player.
	/// </summary>
	public virtual void flush()
	{
		// Removes the rows of every player, not only the signed-in one.
		db.query("DELETE FROM players");
		db.query("DELETE FROM avatars");
		db.query("DELETE FROM followedPlayers");
		_playerAccount = null;
		localPlayer = null;
		// loaded stays true, so signedIn reports null without querying the empty table, and
		// playerAccount builds a fresh local player.
		loaded = true;
	}

	/// <summary>
	/// Keeps the player signed in but drops their avatars and trained attributes, so the game
	/// starts over with customisation.
	/// </summary>
	public virtual void reset()
	{
		PlayerAccount account = signedIn;
		if (account == null)
			return;
		// Only this player's avatars are deleted; the player row and followed players stay.
		db.query("DELETE FROM avatars WHERE playerId = :playerId", ":playerId", account.playerId ?? string.Empty);
		account.avatar = null;
		account.userConfig = null;
		account.switchTourSyncRequired = false;
		savePlayerRow(account);
	}

	/// <summary>
	/// Closes the database (the next use opens it again); the signed-in player stays cached.
	/// </summary>
	public virtual void dispose()
	{
		db.close();
	}
}
