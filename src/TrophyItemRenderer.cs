/*
 * Shows one earned trophy, with its award date and image, and dispatches selected with the tile
 * data when tapped. The click handler is hooked once in Awake from the object's tk2dUIItem, and
 * the tile's length is the width of its box collider.
 */
using System;
using UnityEngine;
using UnityHTTP;

[Serializable]
public class TrophyItemRenderer : ItemRenderer
{
	public override float length { get { return box.size.x; } }
	//Signals
	public readonly Signal1 selected = new Signal1(typeof(TrophyTileData));

	public TrophyTileData tileData;
	public tk2dUIItem	uiItem;
	public BoxCollider box;
	public tk2dTextMesh	time;
	public SmartSprite	trophyImage;

	public static TrophyItemRenderer create(TileData data)
	{
		return (TrophyItemRenderer) STUtils.createObject("Tiles/TrophyTile", typeof(TrophyItemRenderer));
	}
	
	public override void Awake()
	{
		uiItem = this.gameObject.GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnTileClick;
	}
	
    //METHODS
    public override void prepareTile(){
        // The trophy time is read as a Unix timestamp and printed as month/day/two-digit year;
        // Convert.ToUInt32 throws if the value is negative or too large.
        var theDateTime = timestamp.unixTimeStampToDateTime(Convert.ToUInt32(tileData.trophy.time));
        time.text = theDateTime.ToString("MM/dd/yy");
        trophyImage.load(tileData.trophy.image.normalURL, "trophySilhouette");
    }

	public override void setData(TileData data)
	{
		tileData 				= data as TrophyTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}
	
	void OnTileClick()
	{
		selected.dispatch(tileData);
	}
	
	public override void OnDestroy()
	{
		tileData = null;
		uiItem = null;
	}
}
