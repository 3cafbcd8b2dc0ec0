using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "TourScheduleMenu" scene: a row for each tour of the player's season, with the points won
/// and the result where the player has played it (those rows greyed), else the winner's points.
/// </summary>
[Serializable]
public class TourScheduleMenuController : ViewContainer
{
	public GameObject scroller;
	private CenteredList scheduleList;

	public override void prepare()
	{
		base.prepare();
		Tour next = TourMenuController.nextTour(app.storeManager);
		Dictionary<string, TournamentResult> results = TourMenuController.seasonResults(app.storeManager, next.seasonId);
		List<TileData> rows = new List<TileData>();
		foreach (Tour tour in app.storeManager.tourStore.retrieveTours())
		{
			TournamentResult result;
			if (!results.TryGetValue(tour.matchId, out result))
				rows.Add(new TourScheduleTileData(tour.title, tour.points.winner, string.Empty, false));
			else
				rows.Add(new TourScheduleTileData(tour.title, result.points, StringsStore.Get(result.result >= TourProgress.Round.Finish(tour.totalRounds)
					? "endTourWinner1" : result.result >= TourProgress.Round.F(tour.totalRounds) ? "endTourRunnerUp1" : "lose"), true));
		}
		scheduleList = new CenteredList(scroller);
		scheduleList.setData(rows.ToArray());
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	public override void dispose()
	{
		base.dispose();
		scheduleList.dispose();
	}
}
