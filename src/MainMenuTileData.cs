using System;
using UnityEngine;

/// <summary>
/// A tile of the main menu. The id names the kind ("menuExhibition", "menuDailyChallenge",
/// "menuTour", "menuPractice", "menuPromo") and the fields of that kind are set: the exhibition,
/// the daily challenge, the tour tile's texts and colours, the practice match or the promo.
/// </summary>
[Serializable]
public class MainMenuTileData : TileData
{
	public ExhibitionMatch exhibition;
	public DailyMatchChallenge dailyMatch;
	public MatchConfig match;
	public Promo promo;

	// The tour tile.
	public string title;
	public string round;
	/// <summary>The player's next opponent in the draw, null before the draw.</summary>
	public PlayerConfig opponent;
	public Color backgroundColour;
	public Color courtColour;
	/// <summary>The venue's tile picture; when empty the tile is drawn in its colours.</summary>
	public string tileImage;

	public MainMenuTileData(string id, ExhibitionMatch exhibition)
	{
		this.id = id;
		this.exhibition = exhibition;
	}

	public MainMenuTileData(string id, DailyMatchChallenge dailyMatch)
	{
		this.id = id;
		this.dailyMatch = dailyMatch;
	}

	public MainMenuTileData(string id, string title, string round, PlayerConfig opponent, Color backgroundColour, Color courtColour, string tileImage)
	{
		this.id = id;
		this.title = title;
		this.round = round;
		this.opponent = opponent;
		this.backgroundColour = backgroundColour;
		this.courtColour = courtColour;
		this.tileImage = tileImage;
	}

	public MainMenuTileData(string id, MatchConfig match)
	{
		this.id = id;
		this.match = match;
	}

	public MainMenuTileData(string id, Promo promo)
	{
		this.id = id;
		this.promo = promo;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
