using System;
using UnityEngine;

/// <summary>
/// A racquet tile of the racquet panel. Its button dispatches buy with the tile, which the panel
/// turns into equipping or buying; the label shows in use, select or the price.
/// </summary>
[Serializable]
public class RacquetItemRenderer : ItemRenderer
{
	public override float length { get { return 15f; } }

	public readonly Signal1 buy = new Signal1(typeof(RacquetItemRenderer));

	public RacquetTileData tileData;
	public tk2dUIItem buyButton;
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
		// Removed first, so a tile given data again still raises one buy a tap.
		buyButton.OnClick -= onBuyClick;
		buyButton.OnClick += onBuyClick;
	}

	public override void setData(TileData data)
	{
		tileData = data as RacquetTileData;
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
