/*
 * Runs a tutorial match in the game view. The match comes from the current view data and is
 * swapped for a stored match when the tutorial is not assisted and one exists. The game is then
 * created, initialised and told to load the court. courtLoaded loads the engine and overlays any
 * restored state, then hands startMatch to the tutorial service to call.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialGameView : GameViewBase
{
	private RestoredMatchData restoredConfig;

	public override void prepare()
	{
		base.prepare();
		// Stays false until courtLoaded finishes.
		prepared = false;
		init();
	}

	private void init()
	{
		match = (MatchConfig)app.getCurrentViewData();
		if (!GameModes.isTutorialAssisted(match) && app.storeManager.matchConfigurator.hasStoredMatch())
		{
			restoredConfig = app.storeManager.matchConfigurator.restoreMatchConfig();
			match = restoredConfig.match;
		}
		UnityEngine.Debug.Log(string.Format("Prepare tutorial. match.id: {0} - hasStoredMatch: {1}", match.id, app.storeManager.matchConfigurator.hasStoredMatch()));
		match.celebrationLevel = 0;
		app.storeManager.matchConfigurator.configureMatch(match);
		initMatch();
	}

	private void initMatch()
	{
		game = createTennisGame(match);
		// Only a restored match keeps its original start time.
		if (restoredConfig != null)
			game.setMatchStartTime(restoredConfig.matchStartTime);
		game.initialise(match);
		addListeners();
		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		game.loadEngine();
		if (restoredConfig != null)
			app.storeManager.matchConfigurator.overlayRestoredState(game);
		prepared = true;
		app.tutorialService.onTutorialLoaded(match, startMatch);
	}

	private void startMatch()
	{
		game.start();
		logStartMatch();
		game.getMessageBus().resume.dispatch();
	}

	public override void pauseGame()
	{
		// Assisted tutorials ignore pause requests.
		if (GameModes.isTutorialAssisted(match))
			return;
		base.pauseGame();
	}

	protected override void exit(bool won, bool forfeited)
	{
		removeListeners();
		showBackground();
		app.tutorialService.onAfterMatchFinished(match, won);
	}
}
