using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The "TournamentEndView" scene, shown when the player's tour ends ("tour", "won", "forfeit",
/// "totalRounds"): the tour's title and its result (winner, runner-up, or the round lost or given
/// up in, from the stored result); its back button goes back to the main menu. At the end of the
/// season's last tour it starts the season popup: the player's rank, the season's points and its
/// trophies; its button goes back to the main menu, where the coach's new-season message waits,
/// the next season's number stored.
/// </summary>
[Serializable]
public class TournamentEndViewController : ViewContainer
{
	public tk2dTextMesh titleText;
	public tk2dTextMesh resultText;
	private RankUpdated seasonPopup;

	public override void prepare()
	{
		base.prepare();
		Hashtable data = (Hashtable)viewData;
		Tour tour = (Tour)data["tour"];
		List<Tour> tours = app.storeManager.tourStore.retrieveTours();
		List<TournamentResult> results = app.storeManager.progressStore.getPlayerCurrentTourStats();
		int totalRounds = Convert.ToInt32(data["totalRounds"]);
		TournamentResult result = results == null || tour == null ? null : results.Find(r => r.tournamentId.ToString() == tour.matchId && r.seasonId == tour.seasonId);
		titleText.text = tour != null ? tour.title : string.Empty;
		if ((bool)data["won"] && !(bool)data["forfeit"])
			resultText.text = StringsStore.Get("endTourWinner1");
		else if (result != null && !(bool)data["forfeit"] && result.result == TourProgress.Round.F(totalRounds))
			resultText.text = StringsStore.Get("endTourRunnerUp1");
		else
			resultText.text = StringsStore.Get((bool)data["forfeit"] ? "tourEndForfeit" : "tourEndLost")
				.Replace("#round", result != null ? TourProgress.roundTitle(result.result, totalRounds) : string.Empty);
		if (tour == null || results == null || tour.matchId != tours[tours.Count - 1].matchId)
			return;
		TournamentResult latest = results[0];
		app.storeManager.settingsStore.store("shouldShowSeasonCompleteMessage", 1);
		app.storeManager.settingsStore.store("seasonNumber", latest.seasonId + 1);
		seasonPopup = RankUpdated.create(app, tour.title, latest.rank, latest.cumlativePoints,
			TrophyCabinetController.trophies(app.storeManager, latest.seasonId).Count, app.storeManager.accountStore.playerAccount.toPlayerConfig());
	}

	public override void handleBackButton()
	{
		app.popToMainMenu();
	}

	public override void dispose()
	{
		base.dispose();
		if (seasonPopup)
			seasonPopup.stop();
	}
}
