using System;
using UnityEngine;

/// <summary>
/// A racquet on the racquet panel: its id, name, colours and shown power and accuracy, and
/// whether the player owns it and uses it.
/// </summary>
[Serializable]
public class RacquetTileData : TileData
{
	public string title;
	public Color highColor;
	public Color lowColor;
	public double power;
	public double accuracy;
	public bool bought;
	public bool inUse;

	public static RacquetTileData racquetToRacquetTile(Racquet racquet)
	{
		RacquetTileData tile = new RacquetTileData();
		tile.id = racquet.id;
		tile.title = racquet.name;
		tile.highColor = racquet.highlightColour;
		tile.lowColor = racquet.lowlightColour;
		tile.power = racquet.displayPower;
		tile.accuracy = racquet.displayAccuracy;
		return tile;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
