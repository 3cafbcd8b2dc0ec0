using System;
using UnityEngine;

/// <summary>
/// A racquet tile of the racquet panel. Its button dispatches buy with the tile, which the panel
/// turns into equipping or buying; the label shows in use, select or the price.
/// </summary>
[Serializable]
public class RacquetItemRenderer : BuyItemRenderer<RacquetTileData>
{
	public tk2dTextMesh price;
	public tk2dTextMesh title;
	public tk2dSprite highColour;
	public tk2dSprite lowColour;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/RacquetTile", typeof(RacquetItemRenderer));
	}

	public override void prepareTile()
	{
		title.text = tileData.title;
		highColour.color = tileData.highColor;
		lowColour.color = tileData.lowColor;
		if (tileData.bought && tileData.inUse) price.text = StringsStore.Get("inUse");
		else if (tileData.bought) price.text = StringsStore.Get("fcSelectButton");
		else price.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName((string)tileData.id);
		listenToBuyButton();
	}
}
