using System;
using UnityEngine;

/// <summary>
/// A tile of the energy side panel (drinks, coach upgrade or reward video); its button dispatches
/// buy with the tile.
/// </summary>
[Serializable]
public class EnergyItemRenderer : BuyItemRenderer<EnergyTileData>
{
	public tk2dTextMesh title;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/EnergyTile", typeof(EnergyItemRenderer));
	}

	public override void prepareTile()
	{
		switch (tileData.tileType)
		{
		case EnergyTileData.EnergyTileType.EnergyPack:
			title.text = StringsStore.Get("energyBoostMessage");
			break;
		case EnergyTileData.EnergyTileType.UpgradeCoach:
			// The panel adds this tile only when a next coach can be bought.
			Coach coach = App.Instance().storeManager.coachService.checkNextAvailableCoachToPurchase();
			title.text = coach != null ? coach.name : string.Empty;
			break;
		case EnergyTileData.EnergyTileType.PromoVideo:
			title.text = StringsStore.Get("energyWatchVideoMessage");
			break;
		}
		listenToBuyButton();
	}
}
