using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Plays the end-of-match screens once the last point is over, then hands the result on through
/// the messenger. The screens are a list of timed steps (endStates) run against the shared timer;
/// buttons jump the timer forward to skip steps. This base shows the scorecard and waits for its
/// continue button; the boss and daily systems build their own sequences.
/// </summary>
[Serializable]
public class FinishBaseSystem : MonoBehaviour
{
	protected FinishTrainingNode node;
	protected System.Collections.Generic.List<SequenceState> endStates = new System.Collections.Generic.List<SequenceState>();
	/// <summary>Seconds since the sequence started, as the steps see it.</summary>
	protected double timer;
	/// <summary>Where skipToScorecard moves the timer.</summary>
	protected double scorecardTime;
	protected ScorecardDisplay scorecard;
	protected tk2dUIItem continueToScorecard;
	protected tk2dUIItem continueToMatchExit;
	/// <summary>When set, the scorecard's continue button leads to a promotion, not to exit.</summary>
	protected bool showPromotionAd;
	protected StoreManager storeManager;
	protected MessageBus messageBus;
	protected Messenger messenger;
	private bool exited;

	/// <summary>
	/// Ends a match: records won and forfeit, lets the match's score handler record the result,
	/// puts the finish component on the match entity (which carries the match's Participants, Audio
	/// and MatchConfigComponent) and adds the mode's finish system. A mode without a finish system
	/// exits the match at once. Returns the system, or null.
	/// </summary>
	public static FinishBaseSystem finishMatch(Engine engine, GameObject matchEntity, MatchConfig config, bool won, bool forfeit, StoreManager storeManager, MessageBus messageBus, Messenger messenger)
	{
		if (config.finishComponent == null)
			config.finishComponent = new FinishBase();
		config.finishComponent.won = won;
		config.finishComponent.forfeit = forfeit;
		PostMatchScoreHandler handler = config.postMatchScoreHandler as PostMatchScoreHandler;
		if (handler != null)
			handler.handleScore(config, matchEntity.GetComponent<Participants>());
		FinishComponentWrapper wrapper = (FinishComponentWrapper)STUtils.AddComponentIfNotAdded(matchEntity, typeof(FinishComponentWrapper));
		wrapper.finish = config.finishComponent;
		if (config.finishSystem == null)
		{
			messenger.exitMatch.dispatch(won, forfeit);
			return null;
		}
		FinishBaseSystem system = (FinishBaseSystem)engine.addSystem(config.finishSystem);
		system.init(storeManager, messageBus, messenger);
		return system;
	}

	/// <summary>
	/// Finds the finish component and the match parts beside it, and sets up the plain sequence:
	/// blur the court, fade the scorecard in, wait for continue. A forfeit starts it 2 seconds
	/// sooner.
	/// </summary>
	public virtual void Awake()
	{
		FinishComponentWrapper wrapper = (FinishComponentWrapper)UnityEngine.Object.FindObjectOfType(typeof(FinishComponentWrapper));
		node = new FinishTrainingNode(wrapper.finish, wrapper.GetComponent<Participants>(), wrapper.GetComponent<Audio>(), wrapper.GetComponent<MatchConfigComponent>().matchConfig);
		endStates = new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(1.9, new CompilerGenerated.FinishStepCallable(blurCourtStep), false), new SequenceState(2, new CompilerGenerated.FinishStepCallable(showScorecardStep), true), new SequenceState(2.2, new CompilerGenerated.FinishStepCallable(waitAtEnd), false)});
		scorecardTime = 2;
		if (node.finish.forfeit)
		{
			foreach (SequenceState state in endStates)
				state.time -= 2;
			scorecardTime -= 2;
		}
	}

	public virtual void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
	{
		this.storeManager = storeManager;
		this.messageBus = messageBus;
		this.messenger = messenger;
	}

	/// <summary>
	/// Moves the timer on and runs each step whose time has come: a repeating step while it is the
	/// latest one started, any other step once, even when a jump skipped past its time.
	/// </summary>
	public virtual void Update()
	{
		timer += Time.deltaTime;
		for (int i = 0; i < endStates.Count; i++)
		{
			SequenceState state = endStates[i];
			if (timer < state.time)
				break;
			double next = i + 1 < endStates.Count ? endStates[i + 1].time : double.MaxValue;
			if (state.repeat ? timer < next : !state.done)
			{
				state.done = true;
				state.step.Call(new object[]{node, timer - state.time});
			}
		}
	}

	/// <summary>
	/// Removes the end screens. Safe to call more than once.
	/// </summary>
	public virtual void dispose()
	{
		if (scorecard)
			UnityEngine.Object.Destroy(scorecard.gameObject);
		scorecard = null;
		endStates.Clear();
	}

	public virtual void OnDestroy()
	{
		dispose();
	}

	/// <summary>
	/// Leaves the match with its result; only the first call counts.
	/// </summary>
	protected virtual void exit()
	{
		if (exited)
			return;
		exited = true;
		enabled = false;
		messenger.exitMatch.dispatch(won, node.finish.forfeit);
	}

	/// <summary>
	/// The exit button: this base has nothing between the scorecard and exit.
	/// </summary>
	protected virtual void exitOrSkipToLevelProgress()
	{
		exit();
	}

	/// <summary>
	/// Jumps the sequence to the scorecard; never moves the timer back.
	/// </summary>
	protected virtual void skipToScorecard()
	{
		if (timer < scorecardTime)
			timer = scorecardTime;
	}

	/// <summary>
	/// Plays the match again: the end screens go and the game restarts on the replay signal.
	/// </summary>
	protected virtual void replayMatch()
	{
		exited = true;
		enabled = false;
		dispose();
		UnityEngine.Object.Destroy(this);
		messenger.replay.dispatch();
	}

	protected virtual void blurCourtStep(FinishTrainingNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}

	/// <summary>
	/// Makes the scorecard on the first call, then fades it in over 0.2 seconds.
	/// </summary>
	protected virtual void showScorecardStep(FinishTrainingNode node, double time)
	{
		if (!scorecard)
		{
			scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
			scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
			Vector3 localPosition = scorecard.transform.localPosition;
			localPosition.z = (float)GameDisplayDepths.finalScoreCard;
			scorecard.transform.localPosition = localPosition;
		}
		scorecard.alpha = (float)Math.Min(1, time * 5);
	}

	/// <summary>
	/// Fades in the scorecard's share buttons.
	/// </summary>
	protected virtual void showBragging(FinishTrainingNode node, double time)
	{
		if (!scorecard)
			return;
		float alpha = (float)Math.Min(1, time * 5);
		((AlphaChannel)STUtils.AddComponentIfNotAdded(scorecard.facebookButton.gameObject, typeof(AlphaChannel))).alpha = alpha;
		((AlphaChannel)STUtils.AddComponentIfNotAdded(scorecard.twitterButton.gameObject, typeof(AlphaChannel))).alpha = alpha;
	}

	/// <summary>
	/// The last step: the scorecard stays, its buttons go live and the match scene is partly
	/// cleaned up. Continue runs continueButtonCallback unless a promotion has taken it over.
	/// </summary>
	protected virtual void waitAtEnd(FinishTrainingNode node, double time)
	{
		scorecard.alpha = 1f;
		if (!showPromotionAd)
			scorecard.continueButton.OnClick += continueClicked;
		scorecard.facebookButton.OnClick += facbookButtonClicked;
		scorecard.twitterButton.OnClick += twitterButtonClicked;
		messageBus.partialCleanup.dispatch();
	}

	private void continueClicked()
	{
		scorecard.continueButton.OnClick -= continueClicked;
		continueButtonCallback.Call(new object[0]);
	}

	protected virtual void facbookButtonClicked()
	{
		FacebookService facebook = storeManager.facebookService;
		if (facebook == null || !facebook.canPostScreenshotToFB())
			return;
		facebook.postScreenshotToFB(shareMessage("Facebook"), "http://www.studio.example/", gameObject.name, "screenshotPosted");
		FlurryManager.logEvent("FB_share_" + flurryGameMode);
	}

	protected virtual void twitterButtonClicked()
	{
		TwitterService twitter = storeManager.twitterService;
		if (twitter == null || !twitter.canPostScreenshotToTwitter())
		{
			App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
			return;
		}
		twitter.postScreenshotToTwitter(shareMessage("Twitter"), "http://www.studio.example/", gameObject.name, "screenshotPosted");
		FlurryManager.logEvent("Twitter_share_" + flurryGameMode);
	}

	/// <summary>
	/// The brag text for the network, e.g. "bragMessageDailyWonFacebook", with the match's details
	/// filled in.
	/// </summary>
	private string shareMessage(string network)
	{
		return formattedLocalizationStr(StringsStore.Get("bragMessage" + matchType + (won ? "Won" : "Lost") + network));
	}

	protected virtual bool won
	{
		get { return node.finish.won; }
	}

	/// <summary>The mode's part of the brag text keys, e.g. "Boss".</summary>
	protected virtual string matchType
	{
		get { return "Match"; }
	}

	/// <summary>The mode's name in analytics events.</summary>
	protected virtual string flurryGameMode
	{
		get { return "match"; }
	}

	/// <summary>What the scorecard's continue button does.</summary>
	protected virtual ICallable continueButtonCallback
	{
		get { return new CompilerGenerated.VoidCallable(exit); }
	}

	/// <summary>
	/// Fills the opponent's name into a brag text.
	/// </summary>
	protected virtual string formattedLocalizationStr(string localizedText)
	{
		return localizedText.Replace("[PLAYER NAME]", node.config.opponent.fullName);
	}
}
