/*
 * Runs the tutorial match behind a tip overlay. prepare fetches the tutorial1 match, picks mouse
 * control on desktop and touch elsewhere, gives both players the standard racquet and starts
 * loading the court. Once loaded, a tip with a blurred court copy is built and the view is marked
 * prepared. start loads the engine and waits for a tap, which fades the tip and then starts the
 * game; exiting the match ends the tutorial.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TutorialView : ViewContainer
{
	private Tutorial game;
	private MatchConfig match;
	private FadeTransition transition;
	private TipTutorial tip;
	private Signal2 courtLoadedFromBundleHandler;

	public override void prepare()
	{
		base.prepare();
		AudioManager.Instance().stopWithFadeOut();
		prepared = false;
		hideBackground();
		match = app.storeManager.playersStore.retrieveMatch("tutorial1");
		match.celebrationLevel = 0;
		if (SystemInfo.deviceType == DeviceType.Desktop)
			match.userControlMethod = UserControlOptions.mouse;
		else
			match.userControlMethod = UserControlOptions.touch;
		match.playerRacquet = app.storeManager.configStore.retrieveRacquet("standard");
		match.opponentRacquet = app.storeManager.configStore.retrieveRacquet("standard");
		initMatch();
	}

	/// <summary>
	/// Empty override; the view does no per-frame work.
	/// </summary>
	public override void Update()
	{
	}

	private void initMatch()
	{
		game = new Tutorial();
		game.initialise(match);
		game.messenger.exitMatch.add(exit);
		game.messenger.courtLoaded.add(courtLoaded);
		game.loadCourt();
	}

	protected override void courtLoaded(CourtBackgroundCreator bgCreator)
	{
		createTip(bgCreator);
		prepared = true;
	}

	private void createTip(CourtBackgroundCreator bgCreator)
	{
		tip = TipTutorial.create();
		tip.transform.localScale = new Vector3(1f, 1f, 1f);
		// Keeps x and y and sets z to the tutorial overlay depth.
		tip.transform.localPosition = new Vector3(tip.transform.localPosition.x, tip.transform.localPosition.y, (float)GameDisplayDepths.tutorialOverlay);
		GameObject blurryObject = (GameObject)Instantiate(bgCreator.blur1);
		// As a child of the tip, the blur copy moves with it and is destroyed with it.
		blurryObject.transform.parent = tip.gameObject.transform;
		blurryObject.transform.localPosition = new Vector3(blurryObject.transform.localPosition.x, blurryObject.transform.localPosition.y, 2);
		tip.gameObject.AddComponent<AlphaChannel>().add(blurryObject.renderer).alpha = 1f;
	}

	public override void start()
	{
		base.start();
		game.loadEngine();
		tip.tapListener.OnClick += new Action(removeTip);
		tip.setTapToContinue();
	}

	private void removeTip()
	{
		// Unsubscribing first stops further taps during the fade from starting a second
		// transition.
		tip.tapListener.OnClick -= new Action(removeTip);
		transition = tip.gameObject.AddComponent<FadeTransition>();
		transition.complete.add(startMatch);
		StartCoroutine(transition.transit(1f, 0f, 0.2f, true));
	}

	private void startMatch()
	{
		// Detaches itself and clears the transition; the tip check guards against a tip already
		// destroyed.
		transition.complete.remove(startMatch);
		transition = null;
		if (tip)
			Destroy(tip.gameObject);
		tip = null;
		game.start();
	}

	private void exit(bool won, bool forfeited)
	{
		game.messenger.exitMatch.remove(exit);
		app.endTutorial();
		AudioManager.Instance().playSound("sticktennisfinalmix");
	}

	public override void stop()
	{
		// tip is null after startMatch, so this only runs when stop comes before the tap.
		if (tip)
			tip.tapListener.OnClick -= new Action(removeTip);
		if (game != null)
		{
			game.messenger.exitMatch.remove(exit);
			game.prepareToHide();
		}
		base.stop();
	}

	public override void dispose()
	{
		if (game != null)
		{
			game.dispose();
			game = null;
		}
		if (tip)
		{
			Destroy(tip.gameObject);
			tip = null;
		}
	}

	public override void pauseGame()
	{
		if (game != null)
			game.pause();
	}

	public override void resumeGame()
	{
		if (game != null)
			game.resume();
	}
	
	public override void handleBackButton()
	{
		app.endTutorial();
	}

	private string generateSpriteCollectionId(string platform)
	{
		return string.Format("Court {0}@{1}", Venues.idToUI(match.venue.id), platform);
	}
}
