using System;
using UnityEngine;

/// <summary>
/// A main menu tile. A tap dispatches selected with the tile's data; a daily challenge tile whose
/// challenge has ended dispatches refresh once, so the menu can put the exhibition in its place.
/// </summary>
[Serializable]
public class MainMenuItemRenderer : ItemRenderer
{
	public override float length { get { return 9.24f; } }

	public readonly Signal1 selected = new Signal1(typeof(MainMenuTileData));
	public readonly Signal1 refresh = new Signal1(typeof(MainMenuItemRenderer));

	public MainMenuTileData tileData;
	public tk2dUIItem uiItem;
	public tk2dTextMesh title;
	public tk2dTextMesh detail;
	public TileBackground background;
	public SmartSprite image;

	private bool refreshSent;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/MainMenuTile", typeof(MainMenuItemRenderer));
	}

	public override void prepareTile()
	{
		string titleText = string.Empty;
		string detailText = string.Empty;
		switch ((string)tileData.id)
		{
		case "menuExhibition":
			if (tileData.exhibition != null)
			{
				titleText = tileData.exhibition.title;
				if (tileData.exhibition.opponent != null) detailText = tileData.exhibition.opponent.fullName;
			}
			break;
		case "menuDailyChallenge":
			titleText = tileData.dailyMatch.title;
			detailText = tileData.dailyMatch.description;
			break;
		case "menuTour":
			titleText = tileData.title;
			// Before the draw there is no round or opponent to show.
			detailText = tileData.opponent == null ? tileData.round : tileData.round + " " + tileData.opponent.fullName;
			if (string.IsNullOrEmpty(tileData.tileImage))
			{
				background.mainColour = tileData.backgroundColour;
				background.courtColour = tileData.courtColour;
			}
			else
				background.backgroundUrl = tileData.tileImage;
			break;
		case "menuPractice":
			// Drills have no title of their own: the drill's id names it, as on the training menu.
			titleText = tileData.match.title ?? tileData.match.id;
			break;
		case "menuPromo":
			image.load(tileData.promo.imageUrl, null);
			break;
		}
		title.text = titleText ?? string.Empty;
		detail.text = detailText ?? string.Empty;
		// Removed first, so a tile given data again still raises one selected a tap.
		uiItem.OnClick -= onTileClick;
		uiItem.OnClick += onTileClick;
	}

	public override void setData(TileData data)
	{
		tileData = data as MainMenuTileData;
		refreshSent = false;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public virtual void Update()
	{
		if (refreshSent || tileData == null || tileData.dailyMatch == null) return;
		// An end time of 0 is unknown, not past.
		if (tileData.dailyMatch.endTime > 0 && timestamp.now() >= tileData.dailyMatch.endTime)
		{
			refreshSent = true;
			refresh.dispatch(this);
		}
	}

	private void onTileClick()
	{
		selected.dispatch(tileData);
	}

	public override void OnDestroy()
	{
		if (uiItem) uiItem.OnClick -= onTileClick;
		tileData = null;
	}
}
