using System;
using UnityEngine;

/// <summary>
/// An energy drink pack tile: how many drinks it holds and its price; its button dispatches buy
/// with the tile.
/// </summary>
[Serializable]
public class EnergyDrinkItemRenderer : BuyItemRenderer<EnergyDrinkTileData>
{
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
		listenToBuyButton();
	}
}
