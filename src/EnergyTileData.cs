using System;

/// <summary>
/// A choice of the energy side panel: energy drinks, the coach upgrade or the reward video.
/// </summary>
[Serializable]
public class EnergyTileData : TileData
{
	public enum EnergyTileType
	{
		EnergyPack,
		UpgradeCoach,
		PromoVideo
	}

	public EnergyTileType tileType;

	public EnergyTileData(EnergyTileType tileType)
	{
		this.tileType = tileType;
		id = tileType.ToString();
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
