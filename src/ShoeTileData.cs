using System;
using UnityEngine;

/// <summary>
/// A pair of shoes on the shoe panel: id, shown name, colours, the speed and reaction values shown,
/// and whether the player owns and wears them.
/// </summary>
[Serializable]
public class ShoeTileData : TileData
{
	public string title;
	public Color color1;
	public Color color2;
	public double speed;
	public double reaction;
	public bool bought;
	public bool inUse;

	public static ShoeTileData shoeToShoeTile(Shoe shoe)
	{
		ShoeTileData tile = new ShoeTileData();
		tile.id = shoe.id;
		tile.title = Shoes.getDisplayNameFromShoeId(shoe.id);
		tile.color1 = shoe.color1;
		tile.color2 = shoe.color2;
		tile.speed = shoe.displayRunningSpeedMale;
		// Reaction is stored as a signed percentage; it is shown as a gain, as the promotion
		// bundles show it.
		tile.reaction = Math.Abs(shoe.reactionTimeMale);
		return tile;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
