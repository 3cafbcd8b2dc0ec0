using System;
using UnityEngine;

/// <summary>
/// A player's looks, shared by match players (PlayerConfig) and the user's avatar (STAvatar): what
/// the 3D character shows.
/// </summary>
[Serializable]
public class CommonPlayerConfig
{
	public bool female;
	public bool leftHanded;
	public bool twoHandedBackhand;
	/// <summary>A CharacterConfig hair style or head gear name.</summary>
	public string hairStyle;
	public string headGear;
	public Color skinColour;
	public Color hairColour;
	public Color hatColour;
	public Color kitColour;
	public Color kitSecondaryColour;
	public Color racquetLowColour;
	public Color racquetHighColour;
}
