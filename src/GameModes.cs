using System;

/// <summary>
/// The game modes (MatchConfig.gameMode) and what a match id says about a training match.
///
/// Match ids of the bundled matches (players.db, table matches) are words joined by '-':
/// - practice drills (gameMode "practice"): "{drill}-{tier}[-2][-female]", drill timing,
///   placement or service; tier novice, intermediate or advanced; "-2" marks the tier's
///   second, harder drill of that kind; "-female" the copy played by youFemale (male ids have
///   no gender word). E.g. "timing-novice", "service-intermediate-2", "placement-advanced-female".
/// - boss matches (gameMode "practice", a full match): "boss-{tier}[-female]", tier novice,
///   intermediate, advanced or final. E.g. "boss-novice", "boss-final-female".
///   Each tier holds six drills then its boss, so by level: 1-6 novice drills, 7 novice boss,
///   8-13 intermediate drills, 14 intermediate boss, 15-20 advanced drills, 21 advanced boss,
///   22 final boss (the boss levels FinishBossTrainingSystem promotes at).
/// - tutorial matches (gameMode "tutorial"): "tutorial{n}", with "-assisted" for the assisted
///   ones ("tutorial2-assisted"); "tutorial1" is the scripted hitting lesson's match.
/// - tour, exhibition and daily matches take the ids their events give them.
/// The predicates look for whole words, so an id of another form answers false to each.
/// </summary>
[Serializable]
public class GameModes
{
	public const string practice = "practice";
	public const string tour = "tour";
	public const string exhibition = "exhibition";
	public const string daily = "daily";
	public const string tutorial = "tutorial";

	private static bool has(string matchId, string word)
	{
		return matchId != null && Array.IndexOf(matchId.Split('-'), word) >= 0;
	}

	public static bool isTiming(string matchId) { return has(matchId, "timing"); }

	public static bool isPlacement(string matchId) { return has(matchId, "placement"); }

	public static bool isService(string matchId) { return has(matchId, "service"); }

	public static bool isBoss(string matchId) { return has(matchId, "boss"); }

	public static bool isFemale(string matchId) { return has(matchId, "female"); }

	/// <summary>The second, harder drill of its kind in a tier.</summary>
	public static bool isLevel2(string matchId) { return has(matchId, "2"); }

	// A tier's first drills and its boss; the second drills answer only to the "2" forms.
	public static bool isNovice(string matchId) { return has(matchId, "novice") && !isLevel2(matchId); }

	public static bool isIntermediate(string matchId) { return has(matchId, "intermediate") && !isLevel2(matchId); }

	public static bool isAdvance(string matchId) { return has(matchId, "advanced") && !isLevel2(matchId); }

	public static bool isNovice2(string matchId) { return has(matchId, "novice") && isLevel2(matchId); }

	public static bool isIntermediate2(string matchId) { return has(matchId, "intermediate") && isLevel2(matchId); }

	public static bool isAdvanced2(string matchId) { return has(matchId, "advanced") && isLevel2(matchId); }

	public static bool isAdvancedBoss(string matchId) { return isBoss(matchId) && has(matchId, "advanced"); }

	public static bool isFinalBoss(string matchId) { return isBoss(matchId) && has(matchId, "final"); }

	public static bool isTutorial(MatchConfig match)
	{
		return match != null && match.gameMode == tutorial;
	}

	/// <summary>
	/// A tutorial match played with help: it always starts anew and cannot be paused.
	/// </summary>
	public static bool isTutorialAssisted(MatchConfig match)
	{
		return isTutorial(match) && has(match.id, "assisted");
	}
}
