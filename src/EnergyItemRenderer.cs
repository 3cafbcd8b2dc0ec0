using System;
using UnityEngine;

/// <summary>
/// A tile of the energy side panel (drinks, coach upgrade or reward video); its button dispatches
/// buy with the tile.
/// </summary>
[Serializable]
public class EnergyItemRenderer : ItemRenderer
{
	public override float length { get { return 15f; } }

	public readonly Signal1 buy = new Signal1(typeof(EnergyItemRenderer));

	public EnergyTileData tileData;
	public tk2dUIItem buyButton;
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
		// Removed first, so a tile given data again still raises one buy a tap.
		buyButton.OnClick -= onBuyClick;
		buyButton.OnClick += onBuyClick;
	}

	public override void setData(TileData data)
	{
		tileData = data as EnergyTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	private void onBuyClick()
	{
		buy.dispatch(this);
	}

	public override void OnDestroy()
	{
		if (buyButton) buyButton.OnClick -= onBuyClick;
		tileData = null;
	}
}
