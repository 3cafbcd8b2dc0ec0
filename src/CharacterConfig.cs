using System;

/// <summary>
/// Names of the character's hair styles and head gear, and the skin, hair and kit colours (hex)
/// the appearance picker offers.
/// </summary>
[Serializable]
public class CharacterConfig
{
	public const string none = "none";
	public const string maleShort = "maleShort";
	public const string femaleMedium = "femaleMedium";

	public const string skinColor1 = "FFDBAC";
	public const string skinColor2 = "E0AC69";
	public const string skinColor3 = "C68642";
	public const string skinColor4 = "8D5524";
	public const string hairColor1 = "090806";
	public const string hairColor2 = "B55239";
	public const string hairColor3 = "4A2C17";
	public const string hairColor4 = "E6CEA8";

	public static readonly object[] hairStyles = { maleShort, femaleMedium };
	public static readonly string[] skinColours = { skinColor1, skinColor2, skinColor3, skinColor4 };
	public static readonly string[] hairColours = { hairColor1, hairColor2, hairColor3, hairColor4 };
	/// <summary>The hat and kit colours.</summary>
	public static readonly string[] kitColours = { "FFFFFF", "212121", "1E88E5", "E53935", "43A047" };
}
