using System;
using System.Collections;

/// <summary>
/// First values of the settings: SettingsStore stores each one whose id is not stored yet, and
/// flushAvatarSettings returns the menu positions to these. Any other id reads as 0 (or no text)
/// until stored.
/// </summary>
[Serializable]
public class Defaults
{
	[NonSerialized]
	public static readonly Hashtable settings = new Hashtable
	{
		// Menus start on their first item; the shoes and racquet menus on the items set for them.
		{ "mainMenuPosition", 0 },
		{ "PracticeMenuPosition", 0 },
		{ "clubMenuPosition", 0 },
		{ "shoesMenuPosition", 3 },
		{ "racquetMenuPosition", 7 },
		// Sound and music on, at full volume.
		{ "soundToggle", 1 },
		{ "soundVolume", 1 },
		// A new player gets the first seven training levels unlocked, the daily challenge
		// message, the rating prompts at rank 20, 10 and 1, and the upsell and login message
		// countdowns at their starting values.
		{ "unlockInitial7TrainingLevel", 1 },
		{ "shouldShowDailyChallengeMessage", 1 },
		{ "shouldShowRatingPromptForRankAchieved20", 1 },
		{ "shouldShowRatingPromptForRankAchieved10", 1 },
		{ "shouldShowRatingPromptForRankAchieved1", 1 },
		{ "lostMatchesCounterForShoesUpsellMessage", 7 },
		{ "lostMatchesCounterForRacquetUpsellMessage", 5 },
		{ "wonMatchesCounterForLoginMessage", 5 }
	};

	/// <summary>
	/// deviceId is made once for this install: a new id stored on the first start and kept after.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable textSettings = new Hashtable
	{
		{ "deviceId", Guid.NewGuid().ToString("N") },
		{ "opponentsUsedIn5RoundedTours", string.Empty }
	};
}
