using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The "TournamentEndView" scene, shown when the player's tour ends ("tour", "won", "forfeit",
/// "totalRounds"). At the end of the season's last tour it starts the season popup: the player's
/// rank, the season's points and its trophies; its button goes back to the main menu.
/// </summary>
[Serializable]
public class TournamentEndViewController : ViewContainer
{
	private RankUpdated seasonPopup;

	public override void prepare()
	{
		base.prepare();
		Tour tour = (Tour)((Hashtable)viewData)["tour"];
		List<Tour> tours = app.storeManager.tourStore.retrieveTours();
		List<TournamentResult> results = app.storeManager.progressStore.getPlayerCurrentTourStats();
		if (tour == null || results == null || tour.matchId != tours[tours.Count - 1].matchId)
			return;
		TournamentResult latest = results[0];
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
