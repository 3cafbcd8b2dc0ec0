using System;

/// <summary>
/// A pack of energy drinks on sale: its store product id and which pack it is.
/// </summary>
[Serializable]
public class EnergyDrinkTileData : TileData
{
	public enum EnergyDrinkTileType
	{
		ThreePackTile,
		SixPackTile,
		TwentyPackTile
	}

	public EnergyDrinkTileType tileType;

	public EnergyDrinkTileData(string id, EnergyDrinkTileType tileType)
	{
		this.id = id;
		this.tileType = tileType;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
