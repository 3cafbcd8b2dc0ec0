using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "TrophyCabinet" scene: a tile for each trophy the player won (a tour final reached, whose
/// points are the winner's or runner-up's), and the detail panel of the tile tapped.
/// </summary>
[Serializable]
public class TrophyCabinetController : ViewContainer
{
	public TrophyDetailPanel detailPanel;
	public GameObject scroller;
	private CenteredList trophyList;

	public override void prepare()
	{
		base.prepare();
		detailPanel.trophyCabinet = this;
		detailPanel.app = app;
		detailPanel.backButton = backButton.transform;
		detailPanel.gameObject.SetActive(false);
		trophyList = new CenteredList(scroller, 1);
		trophyList.setData(trophies(app.storeManager, -1).ToArray());
		foreach (ItemRenderer renderer in trophyList.itemRenderers)
			((TrophyItemRenderer)renderer).selected.add(new Action<TrophyTileData>(showDetail));
	}

	/// <summary>The player's trophies, latest first: of one season, or of all (season -1).</summary>
	public static List<TileData> trophies(StoreManager storeManager, int season)
	{
		List<TileData> tiles = new List<TileData>();
		List<TournamentResult> results = storeManager.progressStore.getPlayerCurrentTourStats();
		if (results == null)
			return tiles;
		foreach (TournamentResult result in results)
		{
			Tour tour = storeManager.tourStore.retrieveTour(result.seasonId, result.tournamentId.ToString());
			if (tour == null || (season >= 0 && result.seasonId != season) || result.result < TourProgress.Round.F(tour.totalRounds))
				continue;
			TrophyTileData.Trophy trophy = new TrophyTileData.Trophy();
			trophy.title = tour.title;
			trophy.time = result.time;
			trophy.image = result.points == tour.points.winner ? tour.trophies.winner : result.points == tour.points.runnerUp ? tour.trophies.runnerUp : null;
			if (trophy.image != null)
				tiles.Add(new TrophyTileData(trophy));
		}
		return tiles;
	}

	private void showDetail(TrophyTileData tile)
	{
		detailPanel.setData(tile);
		detailPanel.gameObject.SetActive(true);
	}

	public override void handleBackButton()
	{
		if (detailPanel.gameObject.activeSelf)
			detailPanel.gameObject.SetActive(false);
		else
			app.popView();
	}

	public override void dispose()
	{
		base.dispose();
		trophyList.dispose();
	}
}
