using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Tour, daily challenge, exhibition, rankings, friends and trophies, from the host.</summary>
public class TourTests
{
	/// <summary>A player at the main menu (GameRun.StartSignedIn), its transition over.</summary>
	internal static App AtMainMenu(GameRun run)
	{
		run.StartSignedIn();
		Shown(run);
		return App.Instance();
	}

	/// <summary>Runs until the view pushed last is on screen and its transition over.</summary>
	static void Shown(GameRun run)
	{
		// Splash is excluded because it is itself a ViewContainer; matching it would let the wait
		// end before the real view appears.
		run.WaitFor(() => App.isInstanceCreated() && App.Instance().currentView is ViewContainer v && v.prepared && v.enabled && !(v is Splash));
		run.Do("wait 1");
	}

	static void Select(GameRun run, string tile)
	{
		// Do answers with a text starting "tapped" only when the tap hit something, so a missing
		// tile fails here rather than in a later wait.
		Assert.StartsWith("tapped", run.Do("tap Scroller/contentContainer/" + tile + "/uiItem"));
		Shown(run);
	}

	/// <summary>From PreMatch: plays, gives the match up from the pause screen and goes past the scorecard.</summary>
	static void PlayAndForfeit(GameRun run)
	{
		run.Do("tap PreMatchController/playButton");
		Shown(run);
		run.Do("tap TennisSceneController/backButton");
		// The forfeit dialogue must have opened after the back button; the tap's answer shows
		// whether it did.
		Assert.StartsWith("tapped", run.Do("tap ForfeitDialogue(Clone)/forfeitButton"));
		run.Do("wait 5");
		run.Do("tap ScorecardEndFiveSet(Clone)/continueButton");
		Shown(run);
	}

	/// <summary>From the main menu: the tour's draw, its first match given up, back to the main menu.</summary>
	internal static void GiveUpTour(GameRun run)
	{
		Select(run, "menuTour");
		run.Do("tap DrawPanel(Clone)/play");
		Shown(run);
		PlayAndForfeit(run);
		run.Do("tap TournamentEndViewController/backButton");
		Shown(run);
	}

	/// <summary>Calls the server stand-in as another device would; its answer.</summary>
	static System.Text.Json.Nodes.JsonNode Post(GameRun run, string call, string body)
	{
		// Unlike the helper in the sign-in tests this one checks no status; it parses the answer
		// body as JSON so callers can read the new player's id.
		return System.Text.Json.Nodes.JsonNode.Parse(new HttpClient().PostAsync(run.server.BaseAddress + "api/" + call, new StringContent(body)).Result.Content.ReadAsStringAsync().Result);
	}

	static string[] Texts(GameRun run, string under)
	{
		// For example, a line "DrawPanel(Clone)/roundIntro: First round…" under "DrawPanel(Clone)"
		// becomes "roundIntro: First round…"; a text that itself holds a slash would be cut at it.
		return run.Do("show").Split('\n').Where(l => l.Contains(under)).Select(l => l.Substring(l.LastIndexOf('/') + 1)).ToArray();
	}

	[Fact]
	public void ChoosingTheTourShowsItsDrawAndAForfeitEndsItWithAResult()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			Select(run, "menuTour");
			Assert.Contains("roundIntro: First round, best of 1 set(s). Win to earn 10 points.", Texts(run, "DrawPanel(Clone)"));
			TourDrawStatus draw = app.storeManager.tourStore.retrieveDrawStatus(app.storeManager.tourStore.retrieveTour(0, "1"));
			Assert.Equal(32, draw.rounds[0].Count);
			int me = draw.rounds[0].FindIndex(n => n.player.isYou);
			// Round 0 pairs index 0 with 1, 2 with 3 and so on, so me ^ 1 is the opponent; with me
			// = 5 the opponent is 4 and its label is player0, since 4 % 4 = 0.
			Assert.Contains("player" + (me ^ 1) % 4 + ": " + draw.rounds[0][me ^ 1].player.player.fullName, Texts(run, "DrawTile(Clone)"));

			run.Do("tap DrawPanel(Clone)/play");
			Shown(run);
			PlayAndForfeit(run);
			Assert.Equal(new[] { "titleText: Riverside Open", "resultText: Gave up in Round 1" }, Texts(run, "TournamentEndViewController/"));
			run.Do("tap TournamentEndViewController/backButton");
			Shown(run);
			Assert.IsType<MainMenu>(app.currentView);
			Assert.Contains("api/submitTournamentResult", run.server.requests);
			// The match spent energyDepleteFactor.
			Assert.Contains("heartEnergyBar/valueText: 90", run.Do("show"));
			// A second start after an update (its check matches stored player ids to the tour's) keeps them.
			app.storeManager.settingsStore.storeString("userBuildVersion", "2.1.0");
			run.StartAgain("MainMenu");
			Shown(run);
			app = App.Instance();
			// The points of the given-up first round survive the restart as the only result for
			// the current tour.
			Assert.Equal(10, app.storeManager.progressStore.getPlayerCurrentTourStats().Single().points);
			app.pushView("TourMenu");
			Shown(run);
			string[] tiles = Texts(run, "scroller/contentContainer/");
			Assert.Equal(new[] { "title: Riverside Open", "tournamentNo: 1", "pointsLabel: POINTS WON :", "points: 10", "result: Lose", "title: Harbour Classic", "tournamentNo: 2", "points: 360", "buttonText: Play now" }, tiles.Take(9));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void TheShippedDailyChallengeIsOfferedAndItsForfeitIsRecordedBackOnTheMainMenu()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			// The main menu fetched the list; it offers the challenge when shown again.
			Assert.True(run.WaitFor(() => app.storeManager.dailyService.getActiveDailyEvent() != null));
			app.popToMainMenu();
			Shown(run);
			Select(run, "menuDailyChallenge");
			Assert.Equal(new[] { "description: Win one set against a steady baseliner.", "title: Baseline Duel" }, Texts(run, "DailyIntroduction(Clone)"));
			run.Do("tap DailyIntroduction(Clone)/continueButton");
			Shown(run);
			PlayAndForfeit(run);
			Assert.IsType<MainMenu>(app.currentView);
			Assert.Contains("api/forfeitLiveEvent", run.server.requests);
			// A forfeited challenge is no longer active and the forfeit is sent to the server.
			Assert.Null(app.storeManager.dailyService.getActiveDailyEvent());
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void TheExhibitionOfferedIsPlayedAndTheNextOneOffered()
	{
		using (var run = new GameRun())
		{
			// This must be set before the game starts, since the main menu fetches the challenge
			// list on its first showing.
			run.server.files["dailyChallenges.json"] = "[]"; // no daily challenge today: the menu offers the exhibition
			App app = AtMainMenu(run);
			ExhibitionMatch offered = app.storeManager.exhibitionService.retrieveUserExhibitionMatch();
			Assert.Contains("title: " + offered.title, Texts(run, "contentContainer/menuExhibition/"));
			// The start and the forfeit ask for an advert (the second match counts); the loss brings the racquet tip.
			app.storeManager.settingsStore.store("matchesPlayed", 1);
			app.storeManager.settingsStore.store("lostMatchesCounterForRacquetUpsellMessage", 1);
			Select(run, "menuExhibition");
			PlayAndForfeit(run);
			// Both the start and the forfeit ask for an advert and get none, so the no-fill line
			// is logged exactly twice.
			Assert.Equal(2, Runtime.log.Count(l => l == "MoPub stand-in: no ad filled for YOUR_MOPUB_EXHIBITION_AD_UNIT_ID"));
			Assert.Contains("EmailMessagePopup(Clone)/messageText: " + StringsStore.Get("RacquetRacquetUpsell"), run.Do("show"));
			Assert.Equal(1, app.storeManager.settingsStore.retrieve("exhibitionMatchCount"));
			// Playing the offered exhibition moves the offer on to a different match.
			Assert.NotEqual(offered.matchId, app.storeManager.exhibitionService.retrieveUserExhibitionMatch().matchId);
			// The next one is on grass.
			Assert.Equal(Surfaces.grass, app.storeManager.exhibitionService.retrieveUserExhibitionMatch().venueConfig.surface);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void TheRankingTableShowsTheRanksTheServerComputedAndTheGraph()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			// A login from another device id creates a second server player; its id is read from
			// the JSON answer.
			string other = (string)Post(run, "deviceLogin", "{\"deviceId\":\"other\"}")["player"]["playerId"];
			Post(run, "submitTournamentResult", "{\"playerId\":\"" + other + "\",\"result\":{\"seasonId\":1,\"tournamentId\":1,\"result\":5,\"points\":360,\"cumlativePoints\":360}}");
			Post(run, "updateName", "{\"playerId\":\"" + other + "\",\"firstName\":\"Ann\",\"lastName\":\"Lee\"}");
			// The player follows the other through the friends screen, as a user does.
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/friendsButton");
			Shown(run);
			run.Do("type EmailInput Ann Lee");
			run.Do("tap SearchButton");
			run.Do("tap SearchFriends(Clone)/FriendsTablePopup/Scroller/contentContainer/" + other + "/followButton");
			run.Do("tap FriendsSceneController/backButton");
			Shown(run);
			// Two results with syncRequired set, reaching 30 cumulative points, are sent for the
			// signed-in player.
			app.storeManager.tourService.submitResult(new TournamentResult { seasonId = 1, tournamentId = 1, result = 1, points = 20, cumlativePoints = 20, syncRequired = true });
			app.storeManager.tourService.submitResult(new TournamentResult { seasonId = 1, tournamentId = 2, result = 0, points = 10, cumlativePoints = 30, syncRequired = true });
			// One second lets the submissions reach the server before the rankings are opened.
			run.Do("wait 1");
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/rankingsButton");
			Shown(run);
			// The server ranks by points: Ann Lee with 360 comes first and the player with 30
			// second.
			Assert.Equal(new[] { "displayName: Ann Lee", "points: 360 pts", "rank: 1", "displayName: PAT PLAYER", "points: 30 pts", "rank: 2" }, Texts(run, "RankTable/Scroller/contentContainer/"));
			run.Do("tap RankingSceneController/detailsButton");
			Assert.Equal(new[] { "title: 1", "greenLineLegendText: 1" }, Texts(run, "GraphPopup/"));
			run.Do("tap GraphPopup/helpButton");
			Assert.Contains("title: Rank graph", Texts(run, "BlueHelpPopUp"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AFriendIsFoundByEmailAndFollowed()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			// The id returned for the new account names its row in the search results.
			string ann = (string)Post(run, "createAccount", "{\"email\":\"ann@example.com\",\"password\":\"pw\"}")["player"]["playerId"];
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/friendsButton");
			Shown(run);
			// Only part of the address is typed, so the search must match on a part of it.
			run.Do("type EmailInput ann@example");
			run.Do("tap SearchButton");
			Assert.Equal(new[] { "number: 1", "displayName: Player p2" }, Texts(run, "contentContainer/" + ann + "/"));
			run.Do("tap SearchFriends(Clone)/FriendsTablePopup/Scroller/contentContainer/" + ann + "/followButton");
			// Leaving the friends view is what sends the follow request checked below.
			app.popView();
			Shown(run);
			Assert.Contains("api/followFriends", run.server.requests);
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void ATrophyWonShowsItsDetail()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			// The result for tournament 2 is the only one whose tile is tapped below, so the
			// detail shows that tournament.
			app.storeManager.progressStore.storeTournamentResults(new List<TournamentResult> {
				new TournamentResult { seasonId = 1, tournamentId = 2, result = 5, points = 360, cumlativePoints = 360, rank = 20, time = 1700049600 },
				new TournamentResult { seasonId = 1, tournamentId = 1, result = 3, points = 90, cumlativePoints = 90, rank = 30 } });
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/trophiesButton");
			Shown(run);
			run.Do("tap TrophyCabinetController/scroller/contentContainer/TrophyTile(Clone)");
			Assert.Contains("trophyEvent: Harbour Classic", Texts(run, "detailPanel"));
			// The time text holds slashes, which Texts would cut at, so the raw text dump is
			// searched instead.
			Assert.Contains("TrophyTile(Clone)/time: 11/15/23", run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void ADrawAtTheFinalShowsTheLastFourAndStepsBackToTheSemiFinal()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			Tour tour = app.storeManager.tourStore.retrieveTour(0, "1");
			TourDrawStatus draw = app.storeManager.tourStore.createDrawStatus(tour);
			// Each pass builds the next round from pairs of the current one, keeping the even
			// entry unless its odd partner is the player, so the player reaches the final; from 32
			// entries the rounds hold 16, 8, 4 and 2.
			for (; draw.currentRound < TourProgress.Round.F(draw.totalRounds); draw.currentRound++)
				draw.rounds[draw.currentRound + 1] = draw.rounds[draw.currentRound].Where((n, i) => i % 2 == 0)
					.Select((n, i) => draw.rounds[draw.currentRound][2 * i + 1].player.isYou ? draw.rounds[draw.currentRound][2 * i + 1] : n).ToList();
			List<DrawNode> semi = draw.rounds[TourProgress.Round.SF(draw.totalRounds)];
			int me = semi.FindIndex(n => n.player.isYou);
			// New nodes carry the semi-final scores, 1 for the player and 0 for the opponent,
			// which the final's draw is expected to show.
			semi[me] = new DrawNode(semi[me].player) { score = "1" };
			semi[me ^ 1] = new DrawNode(semi[me ^ 1].player) { score = "0" };
			app.storeManager.tourStore.storeDrawStatus(tour, draw);
			app.popToMainMenu();
			Shown(run);
			Select(run, "menuTour");
			Assert.Contains("roundName: Final", Texts(run, "DrawPanel"));
			// Blank scores are dropped and the rest sorted, so the check holds whichever tile
			// shows which score.
			Assert.Equal(new[] { "0", "1" }, Texts(run, "DrawTile(Clone)/score").Select(t => t.Substring(t.IndexOf(": ") + 2)).Where(t => t != "").OrderBy(t => t));
			// Stepping back from the final must show the semi-final.
			run.Do("tap DrawPanel2Sided(Clone)/prevRound");
			Assert.Contains("roundName: Semi-final", Texts(run, "DrawPanel"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void AResultTheServerHadAlreadyReplacesTheOneOnTheTourTile()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			string player = app.storeManager.accountStore.retrievePlayer().playerId;
			// The server is given 45 points for the same tournament before the game stores a local
			// 10 that still needs syncing.
			new HttpClient().PostAsync(run.server.BaseAddress + "api/submitTournamentResult", new StringContent("{\"playerId\":\"" + player +
				"\",\"result\":{\"seasonId\":0,\"tournamentId\":1,\"result\":2,\"points\":45,\"cumlativePoints\":45}}")).Wait();
			app.storeManager.progressStore.storeTournamentResults(new List<TournamentResult> {
				new TournamentResult { seasonId = 0, tournamentId = 1, result = 0, points = 10, cumlativePoints = 10, rank = 60, syncRequired = true } });
			app.pushView("TourMenu");
			Shown(run);
			Assert.Contains("points: 45", Texts(run, "contentContainer/1/"));
			TournamentResult kept = app.storeManager.progressStore.getPlayerCurrentTourStats().Single();
			// Opening the tour menu takes the server's result: 45 points at rank 1, no longer
			// waiting to sync.
			Assert.Equal(new[] { 45, 1 }, new[] { kept.points, kept.rank });
			Assert.False(kept.syncRequired);
		}
	}

	[Fact]
	public void WildCardsLeftBecomeDrinksAtSignInAndTheServerIsToldThereAreNone()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			SettingsStore settings = app.storeManager.settingsStore;
			// Both compensation flags are reset so that this sign-in runs the compensation again.
			settings.store("tokensAndWildCardCompensated", 0);
			settings.store("tokensAndWildCardCompensationRequested", 0);
			((PurchaseStoreEncryptedDb)app.storeManager.purchaseStore.getPurchaseStore()).storeSetting("WildCardsForTournament", 2);
			app.signInCompletedSuccessfully((STPlayer)app.storeManager.accountStore.retrievePlayer(), false);
			run.Do("wait 1");
			// Sign-in takes the server's count (the first main menu's free drink is not among them), then adds 12.
			Assert.Equal(12, app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount());
			// The server must be told the player now has no wild cards, with nothing left to sync.
			Assert.Contains("\"wildCards\":0", run.server.Player(app.storeManager.accountStore.retrievePlayer().playerId));
			Assert.False(app.storeManager.wildCardService.isSyncRequired);
			Assert.Equal(1, settings.retrieve("tokensAndWildCardCompensated"));
		}
	}

	/// <summary>With the Standard coach, the second tour ended brings the new coach; a result whose
	/// rank the server put below the last one brings the rank message (another device's player has
	/// gone past); going to the background after the fourth tour schedules the four-tournament
	/// reminder.</summary>
	[Fact]
	public void FinishedToursBringTheCoachAndRankMessagesAndTheFourTournamentReminder()
	{
		using (var run = new GameRun())
		{
			AtMainMenu(run);
			GiveUpTour(run);
			string other = Post(run, "deviceLogin", "{\"deviceId\":\"other\"}")["player"]["playerId"].GetValue<string>();
			// The other player's 30 points outrank the 10 the player won in the first tour, so the
			// rank message appears after the second tour.
			Post(run, "submitTournamentResult", "{\"playerId\":\"" + other + "\",\"result\":{\"seasonId\":0,\"tournamentId\":1,\"points\":30}}");
			GiveUpTour(run);
			string shown = run.Do("show");
			Assert.Contains("EmailMessagePopup(Clone)/messageText: You dropped to rank 2.", shown);
			Assert.Contains("EmailMessagePopup(Clone)/messageText: A semi-pro coach is available.", shown);
			GiveUpTour(run);
			GiveUpTour(run);
			// The game goes to the background for 60 seconds, and the log must show that the
			// four-tournament reminder was scheduled.
			run.Do("background 60");
			Assert.Contains(Runtime.log, l => l.StartsWith("Local notification GenericFourTournaments scheduled"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	[Fact]
	public void TheSeasonsLastTourEndsWithTheSeasonPopup()
	{
		using (var run = new GameRun())
		{
			App app = AtMainMenu(run);
			app.storeManager.progressStore.storeTournamentResults(new List<TournamentResult> {
				new TournamentResult { seasonId = 3, tournamentId = 27, result = 5, points = 800, cumlativePoints = 2000, rank = 12 } });
			app.popToMainMenu();
			Shown(run);
			Select(run, "menuTour");
			run.Do("tap DrawPanel(Clone)/play");
			Shown(run);
			PlayAndForfeit(run);
			Assert.Equal(new[] { "titleText: Redcliff International", "rankText: 1", "pointsText: 2025", "trophiesText: 1" }, Texts(run, "RankUpdated(Clone)"));
			// Ending the season sends the player back to the main menu with the new-season
			// message.
			run.Do("tap RankUpdated(Clone)/newSeasonButton");
			Shown(run);
			Assert.IsType<MainMenu>(app.currentView);
			Assert.Contains("EmailMessagePopup(Clone)/messageText: A new season has started.", run.Do("show"));
		}
	}

	/// <summary>A share that cannot post puts the rankings back as they were: one help click, one popup.</summary>
	[Fact]
	public void AfterAShareAttemptTheRankingsHelpOpensOnePopup()
	{
		using (var run = new GameRun())
		{
			AtMainMenu(run);
			run.Do("tap MenuSideBar/openButton");
			run.Do("tap MenuSideBar/SideMenuTrainingOptions(Clone)/rankingsButton");
			Shown(run);
			run.Do("tap RankingSceneController/twitterButton");
			run.Do("wait 1");
			Assert.Contains("MessagePopup(Clone)/message: " + StringsStore.Get("cannotPostScreenshot"), run.Do("show"));
			run.Do("tap HelpButton");
			// Exactly one help popup must exist after a single tap, even though a share attempt
			// came first.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<BlueHelpPopUp>());
			Assert.Empty(Runtime.exceptions);
		}
	}
}
