/*
 * Runs the match screen: it creates the TennisGame for a match, subscribes to the game's messenger
 * signals, and reacts to them by saving progress, granting achievements, storing volume and
 * routing to the next view when the match ends. addListeners and removeListeners must stay mirror
 * images, because exit and stop unsubscribe through removeListeners. Two flags gate pausing:
 * started turns on at matchStarted and stays on, while playing is cleared by deleteSave so a
 * finished match is no longer saved on pause. After a match, setPostGameView counts losses toward
 * coach upsell messages and, for tour matches, spends energy and picks the tournament end view or
 * the main menu.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class GameViewBase : ViewContainer
{
	/****Debug Buttons****/
	public tk2dUIItem winButton;
	public tk2dUIItem loseButton;
	protected TennisGame game;
	protected MatchConfig match;

	private bool playing = false;
	private bool started = false;
	/// <summary>
	/// Counts aces by the user-controlled server during this view's life; internal so other classes
	/// in the assembly can read it.
	/// </summary>
	internal int numberOfAces = 0;

	/// <summary>
	/// Fades out the current music, hides the shared background (exit shows it again) and hides the
	/// debug buttons before play.
	/// </summary>
	public override void prepare()
	{
		base.prepare();
		
		AudioManager.Instance().stopWithFadeOut();
		
		hideBackground();

		initTestButtons();
	}

	public override string matchId { 
		get 
		{
			// Returns an empty string rather than throwing when no match is set.
			return match == null ? string.Empty : match.id;
		} 
	}

	private void matchForfeit()
	{
		app.storeManager.matchConfigurator.clearAll();
	}
	
	protected override void setPostGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
		// Upsell countdowns run only outside practice and tutorial, and only tick on a loss or
		// forfeit; a win leaves both counters unchanged.
		if (!match.gameMode.Equals("practice") && !match.gameMode.Equals("tutorial")) {
			//Lets check we are not count down for the message of upsell for racquet and shoes.
			if (won == false || forfeit == true){
				//First we need to read the value saved.
				int currentNumberOfLosses = (int) this.app.storeManager.settingsStore.retrieve("lostMatchesCounterForRacquetUpsellMessage");
				int currentNumberOfLossesShoes = (int) this.app.storeManager.settingsStore.retrieve ("lostMatchesCounterForShoesUpsellMessage");

				// Both counters drop by one per loss. Example: a racquet counter stored as 1
				// becomes 0, so it is reset to 5 and the racquet upsell coach message is queued; a
				// stored 3 becomes 2 and is written back.
				currentNumberOfLosses = currentNumberOfLosses - 1;
				currentNumberOfLossesShoes =currentNumberOfLossesShoes - 1;

				if(currentNumberOfLosses<=0){
					//Once count down arrives at 0 we have to reset the value. Reset to 5 is the indicated value on requirements.
					this.app.storeManager.settingsStore.store("lostMatchesCounterForRacquetUpsellMessage",5);
					//Only in this moment is when we call to the enum to put the message in the arrays.
					this.app.storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.RacquetRacquetUpsell));
				}else{
					//If counter hasn't arrived at 0 store again the new current number.
					this.app.storeManager.settingsStore.store("lostMatchesCounterForRacquetUpsellMessage",currentNumberOfLosses);
				}

				// The shoes counter works the same way but resets to 7, so its upsell fires on a
				// different cadence from the racquet one.
				if(currentNumberOfLossesShoes<=0){
					this.app.storeManager.settingsStore.store("lostMatchesCounterForShoesUpsellMessage",7);
					this.app.storeManager.coachMessageService.updateCoachMessageId(Convert.ToDouble(CoachMessages.RacquetShoesUpsell));
				}else{
					this.app.storeManager.settingsStore.store("lostMatchesCounterForShoesUpsellMessage",currentNumberOfLossesShoes);
				}
			}
		}
		// Only tour matches do anything further here, and energy is depleted before
		// setPostTourGameView reads the current energy.
		switch (match.gameMode)
		{
			case "tour":
				app.storeManager.energyManagerService.depleteEnergyAfterTourMatch();
				setPostTourGameView(won, forfeit, matchConfig);
				break;

			case "practice":
				break;
		}
	}

	protected override void setPostTourGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
		// The tournament ends on a loss, a forfeit, or a win in the round that
		// TourProgress.Round.F gives for totalRounds; any other win continues the tour.
		if(!won || forfeit || (won && matchConfig.gameLevel == TourProgress.Round.F(matchConfig.totalRounds)))
		{
			app.setOldView("TournamentEndView", new Hash {
				{"tour", app.storeManager.tourStore.retrieveTour(matchConfig.seasonId, matchConfig.id)},
				{"won", won},
				{"forfeit", forfeit},
				{"totalRounds", matchConfig.totalRounds}
			});
		}
		else
		{
			// After a mid-tour win, energy is refreshed and the player is sent to MainMenu when it
			// is below 10; with 10 or more, no view is set here.
			app.storeManager.energyManagerService.updateUserEnergyStats();
			var currentUserEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();
			
			if(!(currentUserEnergy>=10))
				app.setOldView("MainMenu", null);
		}
	}

	private void matchForfeitDialogue(bool forfeited)
	{
	}

	private void matchFinished(bool won, bool forfeited)
	{
		// The post-game view is chosen first, then the save is deleted and saveMatch unsubscribed,
		// so no later score change stores a finished match again.
		setPostGameView(won, forfeited, match);
		deleteSave();
	}

	protected override void exit(bool won, bool forfeited)
	{
		// Listeners go first so no messenger signal reaches this view while the match is being
		// ended.
		removeListeners();
		
		showBackground();
		
		app.endMatch(won, forfeited, match);

		AudioManager.Instance().playSound("sticktennisfinalmix");
	}

	public override void stop()
	{
		// game is null before a game is assigned or after dispose, so both calls are guarded.
		if(game!=null)
			removeListeners();
		
		if(game!=null)
			game.prepareToHide();
		base.stop();
	}

	/// <summary>
	/// Every add here has a matching remove in removeListeners; an add without its remove leaves a
	/// handler bound to a stopped view.
	/// </summary>
	protected override void addListeners()
	{
		game.getMessenger().matchStarted.add(matchStarted);
		game.getMessenger().exitMatch.add(exit);
		game.getMessenger().matchForfeit.add(matchForfeit);
		game.getMessenger().matchForfeitDialogue.add(matchForfeitDialogue);
		game.getMessenger().changedVolume.add(changedVolume);
		game.getMessenger().aceHit.add(aceHit);
		game.getMessenger().winnerHit.add(winnerHit);
		game.getMessenger().scoreChanged.add(saveMatch);
		game.getMessenger().matchFinished.add(matchFinished);
		game.getMessenger().courtLoaded.add(courtMayBeLoaded);
		game.getMessenger().replay.add(replay);
	}

	protected override void removeListeners()
	{
		game.getMessenger().matchStarted.remove(matchStarted);
		game.getMessenger().exitMatch.remove(exit);
		game.getMessenger().matchForfeit.remove(matchForfeit);
		game.getMessenger().matchForfeitDialogue.remove(matchForfeitDialogue);
		game.getMessenger().changedVolume.remove(changedVolume);
		game.getMessenger().aceHit.remove(aceHit);
		game.getMessenger().winnerHit.remove(winnerHit);
		game.getMessenger().scoreChanged.remove(saveMatch);
		game.getMessenger().matchFinished.remove(matchFinished);
		game.getMessenger().courtLoaded.remove(courtMayBeLoaded);
		game.getMessenger().replay.remove(replay);
	}

	/// <summary>
	/// deleteSave unsubscribed saveMatch when the match finished; a replay subscribes it again so
	/// the new match is saved on each score change.
	/// </summary>
	private void replay()
	{
		game.getMessenger().scoreChanged.add(saveMatch);
	}
	
	private void changedVolume(double volume)
	{
		app.storeManager.settingsStore.store("soundVolume", volume);
	}
	
	private void aceHit(PlayerConfig server, PlayerConfig receiver)
	{
		// Only aces by the user-controlled player count toward the achievement and numberOfAces.
		if(server.userControlled)
		{
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.ace");

			numberOfAces = numberOfAces + 1;
		}
	}
	
	private void winnerHit(PlayerConfig winner, PlayerConfig loser)
	{
		if(winner.userControlled)
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.winner");
	}

	protected override void saveMatch()
	{
		Debug.Log("saveMatch ");
		app.storeManager.matchConfigurator.storeMatch(match, game);
	}

	private void courtMayBeLoaded(CourtBackgroundCreator bgCreator)
	{
		// A null creator means the court did not load, so the match is cancelled instead of
		// played.
		if(bgCreator == null)
			backToMenu();
		else
			courtLoaded(bgCreator);
	}
	
	protected override void courtLoaded(CourtBackgroundCreator bgCreator){
	}
	
	private void backToMenu()
	{
		app.cancelMatch();
	}
	
	private void matchStarted()
	{
		// started marks that a game exists to pause or resume; playing marks that it still has a
		// save to keep.
		playing = true;
		started = true;

		// Saves at once so the match is stored even before the first score change.
		saveMatch();
	}
	
	private void deleteSave()
	{
		playing = false;
		game.getMessenger().scoreChanged.remove(saveMatch);
		app.storeManager.matchConfigurator.clearMatch();
	}

	public override void dispose()
	{
		disposeTestButtons();
		// The game is disposed and nulled so later stop or pause calls see no game.
		if(game!=null)
		{
			game.dispose();
			game = null;
		}
	}

	public override void handleBackButton()
	{
		game.handleBackButton();
	}

	public override void pauseGame()
	{
		// Saves before pausing only while the match is in progress, since deleteSave already
		// cleared the stored match after it finished.
		if(started && game!=null)
		{
			if(playing)
				saveMatch();
			game.pause();
		}
	}
	
	public override void resumeGame()
	{
		if (started && game != null)
			game.resume();
	}

	protected override void logStartMatch()
	{
			// Each mode sets its first-played flag once, from 0 to 1, then logs a start event;
			// other modes are neither flagged nor logged.
			switch(match.gameMode)
			{
			case "practice":
				if(app.storeManager.settingsStore.retrieve("hasPlayedTraining") == 0)
					app.storeManager.settingsStore.store("hasPlayedTraining", 1);
				GAManager.logTrainingProgress(match.id, "start");
				break;
			case "tour":
					if(app.storeManager.settingsStore.retrieve("hasPlayedTour") == 0)
						app.storeManager.settingsStore.store("hasPlayedTour", 1);
					GAManager.logTourProgress(match.id, match.gameLevel, "start", match.totalRounds);
				break;
			case "exhibition":
					if(app.storeManager.settingsStore.retrieve("hasPlayedExhibition") == 0)
						app.storeManager.settingsStore.store("hasPlayedExhibition", 1);
				GAManager.logExhibitionProgress(match.id, match.gameType, "start");
				break;
			case "daily":
					if(app.storeManager.settingsStore.retrieve("hasPlayedDaily") == 0)
						app.storeManager.settingsStore.store("hasPlayedDaily", 1);
				GAManager.logDailyProgress(match.id, match.gameType, "start");
				break;
		}
	}
	
	private void showScorecardAdvert()
	{
		if(app.storeManager.purchaseStore.hasPurchasedAnything())
		{

		}
	}
	
	private void hideScorecardAdvert()
	{

	}

	public override String getGameMode(){
		return match.gameMode;
	}
	
	protected override TennisGame createTennisGame(MatchConfig match){
		TennisGame game = null;
		// && binds tighter than ||, so the test reads isService or (isTiming and isLevel2).
		// Example: a non-boss timing level 2 drill gets Practice, a timing drill that is not level
		// 2 gets BallMachineGame, and a boss id or any non-practice mode gets Tennis.
		if (match.gameMode.Equals("practice") && !GameModes.isBoss(match.id))
		{
			if (GameModes.isService(match.id) || GameModes.isTiming(match.id) && GameModes.isLevel2(match.id))
				game = new Practice ();
			else
				game = new BallMachineGame ();	
		}
		else
			game = new Tennis ();
		return game;
	}

	private void initTestButtons()
	{
		// Unity objects convert to false when unassigned or destroyed, so missing debug buttons
		// are skipped.
		if (winButton)
			winButton.gameObject.SetActive(false);
		if (loseButton)
			loseButton.gameObject.SetActive(false);
	}
	
	private void disposeTestButtons()
	{
		if (winButton) {
		}
		
		if (loseButton) {
		}
	}
}
