using System;
using UnityEngine;

/// <summary>
/// A shop tile holding a T: its buyButton dispatches buy with the tile.
/// </summary>
[Serializable]
public class BuyItemRenderer<T> : ItemRenderer where T : class, TileData
{
	public override float length { get { return 15f; } }

	public readonly Signal1 buy;

	public T tileData;
	public tk2dUIItem buyButton;

	public BuyItemRenderer()
	{
		buy = new Signal1(GetType());
	}

	/// <summary>Has buyButton dispatch buy; removed first, so a tile given data again still raises one buy a tap.</summary>
	protected void listenToBuyButton()
	{
		buyButton.OnClick -= onBuyClick;
		buyButton.OnClick += onBuyClick;
	}

	public override void setData(TileData data)
	{
		tileData = data as T;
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
