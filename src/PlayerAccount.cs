using System;

/// <summary>
/// The signed-in player as kept in account.db, with the local flags the server does not hold.
/// Reads as true where a bool is expected, so "isLoggedIn() && ..." tests that one is signed in.
/// </summary>
[Serializable]
public class PlayerAccount : STPlayer
{
	public bool isOffline;

	public bool isGarteNo;

	public bool switchTourSyncRequired;

	public bool displayNameSyncRequired;

	/// <summary>
	/// The user's attributes after training (AccountStore.userConfig); null before they are worked
	/// out, when the gender's template from players.db is used.
	/// </summary>
	[NonSerialized]
	public PlayerConfig userConfig;

	public static implicit operator bool(PlayerAccount account)
	{
		return account != null;
	}

	public virtual PlayerConfig toPlayerConfig()
	{
		PlayerConfig template = userConfig;
		if (template == null)
		{
			template = App.Instance().storeManager.playersStore.retrievePlayer(female ? "youFemale" : "youMale");
		}
		return toPlayerConfig(template);
	}

	/// <summary>
	/// A copy of the template's attributes carrying this player's id, names and appearance.
	/// </summary>
	public virtual PlayerConfig toPlayerConfig(PlayerConfig template)
	{
		PlayerConfig config = (template != null) ? (PlayerConfig)template.clone() : new PlayerConfig();
		config.id = playerId;
		string name = (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName)) ? (firstName + " " + lastName) : displayName;
		if (!string.IsNullOrEmpty(name))
		{
			config.fullName = name;
			config.shortName = !string.IsNullOrEmpty(lastName) ? lastName : name;
		}
		config.female = female;
		if (avatar != null)
		{
			avatar.copyAppearanceTo(config);
		}
		return config;
	}
}
