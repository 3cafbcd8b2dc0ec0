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

	/// <summary>
	/// Copies the looks into the other config.
	/// </summary>
	public virtual void copyAppearanceTo(CommonPlayerConfig other)
	{
		other.female = female;
		other.leftHanded = leftHanded;
		other.twoHandedBackhand = twoHandedBackhand;
		other.hairStyle = hairStyle;
		other.headGear = headGear;
		other.skinColour = skinColour;
		other.hairColour = hairColour;
		other.hatColour = hatColour;
		other.kitColour = kitColour;
		other.kitSecondaryColour = kitSecondaryColour;
		other.racquetLowColour = racquetLowColour;
		other.racquetHighColour = racquetHighColour;
	}
}
