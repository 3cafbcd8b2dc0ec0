using System;
using UnityEngine;

/// <summary>
/// An energy drink pack tile: how many drinks it holds and its price; its button dispatches buy
/// with the tile.
/// </summary>
[Serializable]
public class EnergyDrinkItemRenderer : ItemRenderer
{
	public override float length { get { return 15f; } }

	public readonly Signal1 buy = new Signal1(typeof(EnergyDrinkItemRenderer));

	public EnergyDrinkTileData tileData;
	public tk2dUIItem buyButton;
	public tk2dTextMesh quantity;
	public tk2dTextMesh price;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/EnergyDrinkTile", typeof(EnergyDrinkItemRenderer));
	}

	public override void prepareTile()
	{
		int drinks = 0;
		switch (tileData.tileType)
		{
		case EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile: drinks = 3; break;
		case EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile: drinks = 6; break;
		case EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile: drinks = 20; break;
		}
		quantity.text = "x" + drinks;
		price.text = App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName((string)tileData.id);
		// Removed first, so a tile given data again still raises one buy a tap.
		buyButton.OnClick -= onBuyClick;
		buyButton.OnClick += onBuyClick;
	}

	public override void setData(TileData data)
	{
		tileData = data as EnergyDrinkTileData;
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
