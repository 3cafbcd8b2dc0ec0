using System;
using UnityEngine;

/// <summary>
/// A kit tile of the clothes panel. Its button dispatches select with the tile when the kit is
/// owned, buy with the kit's data when not; the label shows in use, select or the price.
/// </summary>
[Serializable]
public class ClotheItemRenderer : ItemRenderer
{
	public override float length { get { return 15f; } }

	public readonly Signal1 select = new Signal1(typeof(ClotheItemRenderer));
	public readonly Signal1 buy = new Signal1(typeof(ClotheTileData));

	public ClotheTileData tileData;
	public tk2dUIItem button;
	public tk2dTextMesh price;
	public tk2dTextMesh title;
	public tk2dSprite primaryColour;
	public tk2dSprite secondaryColour;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/ClotheTile", typeof(ClotheItemRenderer));
	}

	public override void prepareTile()
	{
		title.text = tileData.title;
		primaryColour.color = tileData.primaryColor;
		secondaryColour.color = tileData.secondaryColor;
		if (tileData.inUse) price.text = StringsStore.Get("inUse");
		else if (tileData.bought) showSelectConfigurations();
		else price.text = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName(tileData._id);
		// Removed first, so a tile given data again still raises one signal a tap.
		button.OnClick -= onButtonClick;
		button.OnClick += onButtonClick;
	}

	/// <summary>Marks the kit as the one worn.</summary>
	public virtual void selectItem()
	{
		tileData.inUse = true;
		price.text = StringsStore.Get("inUse");
	}

	/// <summary>Marks the kit as owned but not worn.</summary>
	public virtual void unselectItem()
	{
		tileData.inUse = false;
		showSelectConfigurations();
	}

	/// <summary>Shows the owned kit's select label.</summary>
	public virtual void showSelectConfigurations()
	{
		price.text = StringsStore.Get("fcSelectButton");
	}

	public override void setData(TileData data)
	{
		tileData = data as ClotheTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	private void onButtonClick()
	{
		if (tileData.bought) select.dispatch(this);
		else buy.dispatch(tileData);
	}

	public override void OnDestroy()
	{
		if (button) button.OnClick -= onButtonClick;
		tileData = null;
	}
}
