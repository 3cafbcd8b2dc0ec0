using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The "TourMenu" scene: a tile for each tour of the player's season, with the player's result or
/// draw in it; the player's next tour is the open one. Tapping an open or started tour shows its
/// draw; a result not yet on the server is sent.
/// </summary>
[Serializable]
public class TourMenuController : ViewContainer
{
	public GameObject scroller;
	private CenteredList tourList;

	/// <summary>The tour the player plays next (as the main menu's tour tile has it): the one after
	/// their latest result (tour 28 leads to tour 1 of the next season) that their rank enters.</summary>
	public static Tour nextTour(StoreManager storeManager)
	{
		List<TournamentResult> results = storeManager.progressStore.getPlayerCurrentTourStats();
		int season = storeManager.tourService.getCurrentSeasonId();
		if (results == null)
			return storeManager.tourStore.retrieveNextUserTour(season, 1, 64);
		bool last = results[0].tournamentId == 28;
		return storeManager.tourStore.retrieveNextUserTour(last ? season + 1 : season, last ? 1 : results[0].tournamentId + 1, results[0].rank);
	}

	/// <summary>The player's results in a season by tournament id.</summary>
	public static Dictionary<string, TournamentResult> seasonResults(StoreManager storeManager, int season)
	{
		Dictionary<string, TournamentResult> bySeason = new Dictionary<string, TournamentResult>();
		List<TournamentResult> results = storeManager.progressStore.getPlayerCurrentTourStats();
		if (results != null)
			foreach (TournamentResult result in results)
				if (result.seasonId == season)
					bySeason[result.tournamentId.ToString()] = result;
		return bySeason;
	}

	public override void prepare()
	{
		base.prepare();
		Tour next = nextTour(app.storeManager);
		Dictionary<string, TournamentResult> results = seasonResults(app.storeManager, next.seasonId);
		List<TileData> tiles = new List<TileData>();
		foreach (Tour tour in app.storeManager.tourStore.retrieveTours())
		{
			tour.seasonId = next.seasonId;
			TournamentResult result;
			results.TryGetValue(tour.matchId, out result);
			tiles.Add(new TourTileData(tour, result, app.storeManager.tourStore.retrieveDrawStatus(tour), tour.matchId == next.matchId));
		}
		tourList = new CenteredList(scroller);
		tourList.setData(tiles.ToArray());
		tourList.scrollToIndexInstantly(tiles.FindIndex(tile => ((TourTileData)tile).open));
	}

	public override void start()
	{
		base.start();
		foreach (ItemRenderer renderer in tourList.itemRenderers)
			((TourItemRenderer)renderer).selected.add(new Action<TourItemRenderer>(tourSelected));
	}

	public override void stop()
	{
		base.stop();
		foreach (ItemRenderer renderer in tourList.itemRenderers)
			((TourItemRenderer)renderer).selected.remove(new Action<TourItemRenderer>(tourSelected));
	}

	private void tourSelected(TourItemRenderer renderer)
	{
		TourTileData tile = renderer.tileData;
		if (tile.state == TourTileData.State.Open || tile.state == TourTileData.State.InProgress)
			app.pushView("DrawView", new Hash { { "tour", tile.tour }, { "drawStatus", tile.drawStatus } });
		else if (tile.state == TourTileData.State.PresentNotSynced)
			renderer.syncResults();
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	public override void dispose()
	{
		base.dispose();
		tourList.dispose();
	}
}
