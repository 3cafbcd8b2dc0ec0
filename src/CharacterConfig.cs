using System;

/// <summary>
/// Names of the character's hair styles and head gear, and the skin and hair colours (hex) the
/// appearance picker offers.
/// </summary>
[Serializable]
public class CharacterConfig
{
	public const string none = "none";
	public const string maleShort = "maleShort";
	public const string femaleMedium = "femaleMedium";

	public const string skinColor2 = "E0AC69";
	public const string skinColor3 = "C68642";
	public const string hairColor3 = "4A2C17";
}
