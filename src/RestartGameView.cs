/*
 * Resumes a saved match. prepare reads RestoredMatchData from the current view data, configures
 * the match, creates the game and loads the court. When the court is loaded, the engine loads, the
 * saved state is overlaid and play restarts. Without data, the stored match state is cleared and
 * the main menu is pushed. When the game ends, the saved previous view is set before the base
 * post-game handling.
 */
using UnityEngine;
using System;

[Serializable]
public class RestartGameView : GameViewBase
{
	private RestoredMatchData restoredConfig;
	
	public override void prepare()
	{
		base.prepare();
		
		// Stays false until courtLoaded has overlaid the saved state and restarted play.
		prepared = false;
		
		restoredConfig = app.getCurrentViewData() as RestoredMatchData;

		if(restoredConfig == null)
		{
			Debug.LogError("Failed when tried to restore previous game. Will clear state and redirect to main menu");
			app.storeManager.matchConfigurator.clearAll();
			app.pushView("MainMenu", null, true);
		}
		else
		{
			init(restoredConfig.match);
			initMatch();
		}
	}
	
	private void init(MatchConfig matchConfig)
	{
		match = matchConfig;
		app.storeManager.matchConfigurator.configureMatch(match);
	}
	
	private void initMatch()
	{	
		game = createTennisGame(match);
		game.setMatchStartTime(restoredConfig.matchStartTime);
		game.initialise(match);
		
		addListeners();
		
		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		game.loadEngine();
		// The overlay needs the loaded engine and must come before restart.
		app.storeManager.matchConfigurator.overlayRestoredState(game);
		startMatch();
		
		prepared = true;
	}
	
	public override void start()
	{
		base.start();
	}

	
	private void startMatch()
	{
		game.restart();
	}

	protected override void setPostGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
		// Restores the view and data saved with the match so the post-game flow has them.
		app.setOldView(restoredConfig.oldView, restoredConfig.additionalData);

		base.setPostGameView (won, forfeit, matchConfig);
	}
	
	public override void dispose()
	{
		base.dispose();
	}
}
