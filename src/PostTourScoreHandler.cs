using System;
using System.Collections.Generic;

/// <summary>
/// Records a tour match in the player's draw. A win moves the draw on a round: the match's score
/// is kept on the player's pair, the player goes through, and each other pairing of the round
/// sends one of its two players through at random. A loss, a forfeit or winning the final ends the
/// tour: its result (the round reached, the points it earns and when) is stored, the draw dropped
/// and the result sent to the server, whose answer gives its rank. A finished tour counts down to
/// the next coach (the Standard coach's countdown starting from config at the first), counts for
/// the tournament reminders, and offers the next attribute-enhancing drill on the main menu until
/// the next draw or that drill is passed.
/// </summary>
[Serializable]
public class PostTourScoreHandler : PostMatchScoreHandler
{
	private TourDrawStatus drawStatus;

	public PostTourScoreHandler(StoreManager storeManager, TourDrawStatus drawStatus, FinishTour finish) : base(storeManager, finish)
	{
		this.drawStatus = drawStatus;
	}

	public override void handleScore(MatchConfig config, Participants participants)
	{
		TourStore tourStore = storeManager.tourStore;
		Tour tour = tourStore.retrieveTour(config.seasonId, config.id);
		tour.seasonId = config.seasonId;
		GAManager.logTourProgress(config.id, drawStatus.currentRound, resultState, drawStatus.totalRounds);
		if (finish.won && !finish.forfeit)
		{
			advanceDraw(config, participants);
			if (drawStatus.currentRound < TourProgress.Round.Finish(drawStatus.totalRounds))
			{
				tourStore.storeDrawStatus(tour, drawStatus);
				return;
			}
		}
		endTour(tour, config);
	}

	private void advanceDraw(MatchConfig config, Participants participants)
	{
		int round = drawStatus.currentRound;
		List<DrawNode> nodes = drawStatus.rounds[round];
		List<DrawNode> winners = new List<DrawNode>();
		for (int i = 0; i + 1 < nodes.Count; i += 2)
		{
			DrawNode first = nodes[i];
			DrawNode second = nodes[i + 1];
			bool firstIsYou = first.player != null && first.player.isYou;
			bool secondIsYou = second.player != null && second.player.isYou;
			if (firstIsYou || secondIsYou)
			{
				(firstIsYou ? first : second).score = matchScore(participants.player1, config).ToString();
				(firstIsYou ? second : first).score = matchScore(participants.player2, config).ToString();
			}
			DrawNode winner = firstIsYou ? first : secondIsYou ? second : (UnityEngine.Random.Range(0, 2) == 0 ? first : second);
			winners.Add(new DrawNode(winner.player));
		}
		while (drawStatus.rounds.Count <= round + 1)
			drawStatus.rounds.Add(new List<DrawNode>());
		drawStatus.rounds[round + 1] = winners;
		drawStatus.currentRound = round + 1;
	}

	private void endTour(Tour tour, MatchConfig config)
	{
		int reached = drawStatus.currentRound;
		TournamentResult result = new TournamentResult();
		result.seasonId = config.seasonId;
		result.tournamentId = int.Parse(tour.matchId);
		result.result = reached;
		result.points = pointsFor(tour, reached, drawStatus.totalRounds);
		result.cumlativePoints = result.points;
		result.time = timestamp.now();
		List<TournamentResult> earlier = storeManager.progressStore.getPlayerCurrentTourStats();
		if (earlier != null)
		{
			foreach (TournamentResult previous in earlier)
			{
				if (previous.seasonId == result.seasonId && previous.tournamentId != result.tournamentId)
				{
					result.cumlativePoints += previous.cumlativePoints;
					result.rank = previous.rank;
					break;
				}
			}
		}
		result.syncRequired = true;
		storeManager.tourStore.deleteDrawStatus(tour.matchId);
		storeManager.progressStore.storeTournamentResults(new List<TournamentResult> { result });
		SettingsStore settings = storeManager.settingsStore;
		if (!settings.Contains("firstCoachAvailableEmailWait"))
			settings.store("firstCoachAvailableEmailWait", storeManager.configStore.retrieve("firstCoachAvailableEmailWait"));
		storeManager.coachService.decrementTourWaitForNextAvailableCoach();
		settings.store("toursPlayedCountForPushNotifications", settings.retrieve("toursPlayedCountForPushNotifications") + 1);
		settings.store("showAttributeEnhancingTrainingLevel", 1);
		storeManager.tourService.submitResult(result);
	}

	/// <summary>
	/// The points for the round the player reached: the winner's and runner-up's amounts for the
	/// end and the final, then the semi-final and quarter-final amounts, then the early rounds'.
	/// </summary>
	private static int pointsFor(Tour tour, int reached, int totalRounds)
	{
		if (reached >= TourProgress.Round.Finish(totalRounds))
			return tour.points.winner;
		if (reached == TourProgress.Round.F(totalRounds))
			return tour.points.runnerUp;
		if (reached == TourProgress.Round.SF(totalRounds))
			return tour.points.semiFinal;
		if (reached == TourProgress.Round.QF(totalRounds))
			return tour.points.quarterFinal;
		if (reached > TourProgress.Round.R1(totalRounds))
			return tour.points.round2;
		return tour.points.round;
	}
}
