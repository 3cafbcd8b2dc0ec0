/*
 * Shows one tour schedule row with title, points and status text from TourScheduleTileData, and
 * turns all three texts grey when the data asks for it; its length is a fixed 2.3.
 */
using System;
using UnityEngine;

[Serializable]
public class TourScheduleItemRenderer : ItemRenderer
{
	public override float length { get { return 2.3f; } }
	public tk2dTextMesh	title;
	public tk2dTextMesh	points;
	public tk2dTextMesh	status;
		
	public TourScheduleTileData tileData;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/TourScheduleTile", typeof(TourScheduleItemRenderer));
	}

	public override void prepareTile()
	{
		title.text = tileData.title;
		points.text = tileData.points.ToString();
		status.text = tileData.status;
		if (tileData.setTextColorToGrey)
			setTextColorToGrey();
	}

	public override void setData(TileData data)
	{
		tileData = data as TourScheduleTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public override void OnDestroy()
	{
		tileData = null;
	}

	void setTextColorToGrey()
	{
		// The grey is built from a hex string and applied to all three texts alike.
		var greyColor = STCommon.HexToRGB("9A9A9A");

		title.color = greyColor;
		status.color = greyColor;
		points.color = greyColor;
	}
}
