using System;
using UnityEngine;

/// <summary>
/// The match scene ("TennisScene", and "PracticeGameView" for the drills): takes the MatchConfig it
/// was pushed with, completes it, creates the game GameViewBase picks for it and loads its court;
/// once the court is in, loads the engine and is ready. Starting the view starts the match and
/// prepares an advert for its end.
/// </summary>
[Serializable]
public class GameView : GameViewBase
{
	public override void prepare()
	{
		base.prepare();
		// The view is ready once the court has loaded.
		prepared = false;
		match = app.getCurrentViewData() as MatchConfig;
		if (match == null)
		{
			Debug.LogError("GameView needs a MatchConfig as its view data");
			return;
		}
		app.storeManager.matchConfigurator.configureMatch(match);
		game = createTennisGame(match);
		game.initialise(match);
		addListeners();
		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		game.loadEngine();
		prepared = true;
	}

	public override void start()
	{
		base.start();
		game.start();
		logStartMatch();
		app.requestInterstitialForMatch(match);
	}

	protected override void addListeners()
	{
		base.addListeners();
		game.getMessenger().matchForfeit.add(matchForfeited);
	}

	protected override void removeListeners()
	{
		base.removeListeners();
		game.getMessenger().matchForfeit.remove(matchForfeited);
	}

	/// <summary>A forfeit asks for the advert endMatch shows, waiting for it a while.</summary>
	private void matchForfeited()
	{
		app.blockingRequestInterstitialForMatch(match);
	}
}
