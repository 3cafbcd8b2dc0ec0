/*
 * Runs the end-of-match screens for a boss training match as a timed list of steps: blur the
 * court, fade in the player's character model with win or loss text and buttons, hold, fade out,
 * fade in the scorecard, then hold with its buttons wired. Awake builds the node from components
 * on the FinishComponentWrapper object, picks the step list and sets up the messages. The
 * component stays disabled until the character model finishes loading. A non-replay win appends
 * steps for the attribute screen, a pack promotion and exit, and adds to a per-level promotion
 * counter in the settings store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FinishBossTrainingSystem : FinishBaseSystem
{
	/// <summary>
	/// Alternative step list ending with showBragging; Awake installs endStatesNoBragg as endStates
	/// instead.
	/// </summary>
	private System.Collections.Generic.List<SequenceState> endStatesBragg;
	
	/// <summary>
	/// Installed as endStates in Awake, so the forfeit time shift, the AddRange of win steps and
	/// the Clear in dispose all act on this list itself.
	/// </summary>
	private System.Collections.Generic.List<SequenceState> endStatesNoBragg;
	
	private AlphaChannel person;
	
	private AlphaChannel message;
	
	private AlphaChannel subMessage;
	
	private CharacterModel character;
	
	public FinishMessage finishMessage;
	
	public PracticeLevelProgress levelProgress;
	
	/// <summary>
	/// Start time of the appended showLevelProgress2 step; stays 0 unless initializeMessages sees a
	/// non-replay win.
	/// </summary>
	private double levelProgressTime;
	
	private AlphaChannel buttons;
	
	private TrainingComplete trainingCompletePopup;
	
	/// <summary>
	/// Set from gameLevel on a non-replay win. Otherwise it stays Novice, which selects no
	/// promotion key and no promotion bundle.
	/// </summary>
	private ProgressStore.TrainingLevel trainingLevel;
	
	private AttributeEnhanced attributeEnhanced;
	
	public FinishBossTrainingSystem()
	{
		// Steps are ordered by start time. The jump from 2.9 to 9999 means waitMessage covers
		// every timer value in between, holding the message; 9999 matches the scorecardTime set in
		// Awake.
		endStatesBragg = new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(1.9f, new CompilerGenerated.FinishTrainingStepCallable(blurCourt), false), new SequenceState(2, new CompilerGenerated.FinishTrainingStepCallable(showMessage1), true), new SequenceState(2.3f, new CompilerGenerated.FinishTrainingStepCallable(showMessage2), true), new SequenceState(2.6f, new CompilerGenerated.FinishTrainingStepCallable(showMessage3), true), new SequenceState(2.9f, new CompilerGenerated.FinishTrainingStepCallable(waitMessage), false), new SequenceState(9999, new CompilerGenerated.FinishTrainingStepCallable(hideMessage), true), new SequenceState(9999.3f, new CompilerGenerated.FinishTrainingStepCallable(showScorecard), true), new SequenceState(9999.5f, new CompilerGenerated.FinishStepCallable(showBragging), true), new SequenceState(10000, new CompilerGenerated.FinishTrainingStepCallable(waitAtEnd), false)});
		endStatesNoBragg = new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(1.9f, new CompilerGenerated.FinishTrainingStepCallable(blurCourt), false), new SequenceState(2, new CompilerGenerated.FinishTrainingStepCallable(showMessage1), true), new SequenceState(2.3f, new CompilerGenerated.FinishTrainingStepCallable(showMessage2), true), new SequenceState(2.6f, new CompilerGenerated.FinishTrainingStepCallable(showMessage3), true), new SequenceState(2.9f, new CompilerGenerated.FinishTrainingStepCallable(waitMessage), false), new SequenceState(9999, new CompilerGenerated.FinishTrainingStepCallable(hideMessage), true), new SequenceState(9999.3f, new CompilerGenerated.FinishTrainingStepCallable(showScorecard), true), new SequenceState(9999.8f, new CompilerGenerated.FinishTrainingStepCallable(waitAtEnd), false)});
		trainingLevel = ProgressStore.TrainingLevel.Novice;
	}
	
	public override void Awake()
	{
		// Kept disabled until characterLoaded supplies the person channel that showMessage1 and
		// the later steps write to.
		enabled = false;
		FinishComponentWrapper wrapper = (FinishComponentWrapper)UnityEngine.Object.FindObjectOfType(typeof(FinishComponentWrapper));
		FinishTraining finish = wrapper.GetComponent<FinishComponentWrapper>().finish as FinishTraining;
		Participants participants = wrapper.GetComponent<Participants>();
		Audio audio = wrapper.GetComponent<Audio>();
		MatchConfig matchConfig = wrapper.GetComponent<MatchConfigComponent>().matchConfig;
		// node is built only when all four lookups succeed; otherwise it is left as it was.
		if (finish != null && participants && audio && matchConfig != null)
			node = new FinishTrainingNode(finish, participants, audio, matchConfig);
		// Must come before initializeMessages, which shifts and extends endStates in place.
		endStates = endStatesNoBragg;
		// Equals the hideMessage step time; a forfeit lowers both by 2.
		scorecardTime = 9999;
		finishMessage = FinishMessage.create();
		Vector3 localPosition = finishMessage.transform.localPosition;
		// Message sits at the scoreCard depth; the scorecard itself goes to finalScoreCard in
		// showScorecard.
		localPosition.z = (float)GameDisplayDepths.scoreCard;
		finishMessage.transform.localPosition = localPosition;
		initializeMessages(node);
	}
	
	public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
	{
		base.init(storeManager, messageBus, messenger);
	}
	
	private void initializeMessages(FinishTrainingNode node)
	{
		// A forfeit shifts every step 2 earlier: blurCourt 1.9 becomes -0.1, showMessage1 2
		// becomes 0, hideMessage 9999 becomes 9997, and scorecardTime drops to 9997 with it. This
		// runs before the win steps are appended, so those keep their 999999 times.
		if (node.finish.forfeit)
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(endStates);
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (!(obj is SequenceState))
					obj = RuntimeServices.Coerce(obj, typeof(SequenceState));
				SequenceState current = (SequenceState)obj;
				current.time = current.time - 2f;
				// Stores the changed item back at the enumerator's position in the list.
				UnityRuntimeServices.Update(enumerator, current);
			}
			scorecardTime -= 2f;
		}
		if (!node.config.isReplay && node.finish.won)
		{
			// Appended after the 9999-range steps, so the sequence reaches them only after
			// waitAtEnd's range. levelProgressTime below names the showLevelProgress2 start so
			// skipToLevelProgress can jump there.
			endStates.AddRange(new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(999999f, new CompilerGenerated.FinishTrainingStepCallable(hideScorecard), true), new SequenceState(999999.3f, new CompilerGenerated.FinishTrainingStepCallable(showLevelProgress2), false), new SequenceState(999999.8f, new CompilerGenerated.FinishTrainingStepCallable(waitAfterLevelProgress), false)}));
			levelProgressTime = 999999.3f;
		}
		PlayerConfig config = node.participants.player1.config;
		// Subscribed before createAsync so the loaded model reaches characterLoaded, which
		// unsubscribes itself.
		CharacterModel.modelCreated.add(new CompilerGenerated.CharacterModelCallable(characterLoaded));
		if (node.finish.won)
		{
			finishMessage.message = StringsStore.Get("endClubWon1");
			// The level 7 subtitle is used only for a non-replay win; replays and other levels get
			// the generic text.
			finishMessage.subMessage = (!(!node.config.isReplay && node.config.gameLevel == 7)) ? StringsStore.Get("endClubWon2") : StringsStore.Get("practiceSuccess7");
			CharacterModel.createAsync(config, CharacterModel.model4);
		}
		else
		{
			// A final boss loss has its own text regardless of level or replay.
			if (GameModes.isFinalBoss(node.config.id))
			{
				finishMessage.message = StringsStore.Get("endFinalClubLost1");
				finishMessage.subMessage = StringsStore.Get("endFinalClubLost2");
			}
			else
			{
				finishMessage.message = StringsStore.Get("endClubLost1");
				finishMessage.subMessage = (!(!node.config.isReplay && node.config.gameLevel == 7)) ? StringsStore.Get("endClubLost2") : StringsStore.Get("practiceFail7");
			}
			CharacterModel.createAsync(config, CharacterModel.model5);
		}
		message = finishMessage.messageAlpha;
		subMessage = finishMessage.subMessageAlpha;
		buttons = finishMessage.buttonsAlpha;
		continueToScorecard = finishMessage.continueToScorecard;
		continueToMatchExit = finishMessage.continueToMatchExit;
		// On a loss the scorecard button becomes a replay button, with its label changed to match.
		if (node.finish.won)
			continueToScorecard.OnClick += new System.Action(skipToScorecard);
		else
		{
			continueToScorecard.OnClick += new System.Action(replay);
			finishMessage.continueToScorecardText.Text = "replay";
		}
		// One handler for both outcomes; at click time it decides between skipping to level
		// progress and exiting.
		continueToMatchExit.OnClick += new System.Action(exitOrSkipToLevelProgress);
		buttons.alpha = 0;
		message.alpha = 0;
		subMessage.alpha = 0;
		// Example: a non-replay win at gameLevel 14 gives Advance and adds 1 to the stored
		// elitePackPromotion count; a win at gameLevel 3 stays Novice and stores nothing.
		if (!node.config.isReplay && node.finish.won)
		{
			if (node.config.gameLevel == 7)
				trainingLevel = ProgressStore.TrainingLevel.Intermediate;
			else if (node.config.gameLevel == 14)
				trainingLevel = ProgressStore.TrainingLevel.Advance;
			else if (node.config.gameLevel == 21)
				trainingLevel = ProgressStore.TrainingLevel.Pro;
			else if (node.config.gameLevel == 22)
				trainingLevel = ProgressStore.TrainingLevel.SuperStar;
			string promotionKey = null;
			if (trainingLevel == ProgressStore.TrainingLevel.Intermediate)
				promotionKey = "propackPromotion";
			else if (trainingLevel == ProgressStore.TrainingLevel.Advance)
				promotionKey = "elitePackPromotion";
			else if (trainingLevel == ProgressStore.TrainingLevel.Pro)
				promotionKey = "dominatorPackPromotion";
			else if (trainingLevel == ProgressStore.TrainingLevel.SuperStar)
				promotionKey = "beacherPackPromotion";
			if (promotionKey != null)
				App.Instance().storeManager.settingsStore.store(promotionKey, App.Instance().storeManager.settingsStore.retrieve(promotionKey) + 1);
		}
	}
	
	private void replay()
	{
		// Unsubscribed first so a repeated click does not start the replay twice.
		continueToScorecard.OnClick -= new System.Action(replay);
		replayMatch();
		FinishTrainingNode node = this.node;
		GAManager.logTrainingProgress(node.config.id, "replay");
	}
	
	public override void dispose()
	{
		// Both the component and its GameObject must still exist before the object is destroyed.
		if (finishMessage && finishMessage.gameObject)
			UnityEngine.Object.Destroy(finishMessage.gameObject);
		endStates.Clear();
	}
	
	private void characterLoaded(CharacterModel character)
	{
		// One-shot: removes itself so later modelCreated events do not replace the person.
		CharacterModel.modelCreated.remove(new CompilerGenerated.CharacterModelCallable(characterLoaded));
		this.character = character;
		finishMessage.person = character;
		person = finishMessage.personAlpha;
		person.alpha = 0;
		// Starts the step sequence now that person is set.
		enabled = true;
	}
	
	private void blurCourt(FinishTrainingNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}
	
	private void showMessage1(FinishTrainingNode node, double time)
	{
		// Alpha is time × 5: time 0.1 gives 0.5 and 0.2 gives 1, so each fade completes within the
		// 0.3 gap before the next step.
		person.alpha = (float)(time * 5);
	}
	
	private void showMessage2(FinishTrainingNode node, double time)
	{
		message.alpha = (float)(time * 5);
	}
	
	private void showMessage3(FinishTrainingNode node, double time)
	{
		subMessage.alpha = (float)(time * 5);
		buttons.alpha = (float)(time * 5);
	}
	
	private void waitMessage(FinishTrainingNode node, double time)
	{
		// Pins all channels to fully visible in case a fade step ended short of 1.
		person.alpha = message.alpha = subMessage.alpha = buttons.alpha = 1f;
	}
	
	private void hideMessage(FinishTrainingNode node, double time)
	{
		// Mirror of the fade-in: time 0.1 gives 0.5 and 0.2 gives 0.
		person.alpha = message.alpha = subMessage.alpha = buttons.alpha = (float)(1 - time * 5);
	}
	
	private void showScorecard(FinishTrainingNode node, double time)
	{
		// Runs on the first call only: the message channels are zeroed, destroyed and nulled, so
		// later calls skip this block. person and buttons are zeroed but kept.
		if (message)
		{
			person.alpha = message.alpha = subMessage.alpha = buttons.alpha = 0f;
			UnityEngine.Object.Destroy(message);
			message = null;
			UnityEngine.Object.Destroy(subMessage);
			subMessage = null;
		}
		// The scorecard is created once and reused by later calls; it shares the character model
		// shown with the message.
		if (!scorecard)
		{
			scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
			scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
			Vector3 localPosition = scorecard.transform.localPosition;
			localPosition.z = (float)GameDisplayDepths.finalScoreCard;
			scorecard.transform.localPosition = localPosition;
			scorecard.person = finishMessage.person;
			scorecard.alpha = 0;
		}
		scorecard.alpha = (float)(time * 5);
	}
	
	protected override void exitOrSkipToLevelProgress()
	{
		if (continueToMatchExit)
			continueToMatchExit.OnClick -= new System.Action(exitOrSkipToLevelProgress);
		FinishTrainingNode node = this.node;
		// Non-replay wins have level-progress steps appended, so they jump there; all other
		// outcomes leave directly.
		if (!node.config.isReplay && node.finish.won)
			skipToLevelProgress();
		else
			exit();
	}
	
	protected override void waitAtEnd(FinishTrainingNode node, double time)
	{
		scorecard.alpha = 1;
		person.alpha = 1;
		// Same split as exitOrSkipToLevelProgress: the scorecard continue button leads to level
		// progress only on a non-replay win.
		if (!node.config.isReplay && node.finish.won)
			scorecard.continueButton.OnClick += new System.Action(skipToLevelProgress);
		else
			scorecard.continueButton.OnClick += new System.Action(exit);
		scorecard.facebookButton.OnClick += new System.Action(facbookButtonClicked);
		scorecard.twitterButton.OnClick += new System.Action(twitterButtonClicked);
		messageBus.partialCleanup.dispatch();
	}
	
	private void hideScorecard(FinishTrainingNode node, double time)
	{
		scorecard.alpha = (float)(1 - time * 5);
	}
	
	private void skipToLevelProgress()
	{
		if (scorecard != null)
			scorecard.continueButton.OnClick -= new System.Action(skipToLevelProgress);
		// Only moves the timer forward. If it is already at or past levelProgressTime, it is left
		// alone.
		if (!(timer >= levelProgressTime))
			timer = levelProgressTime;
	}
	
	private void showLevelProgress2(FinishTrainingNode node, double time)
	{
		if (node.finish.won)
		{
			// The attribute screen is shown first, using the male or female initial-match key from
			// the logged-in account. Its continue click runs showLevelProgress once through
			// addOnce.
			attributeEnhanced = AttributeEnhanced.create(App.Instance(), node.config.id, App.Instance().storeManager.playersStore.retrieveInitialMatchIds("practice", !App.Instance().storeManager.accountStore.isLoggedIn().female ? "youMale" : "youFemale"));
			attributeEnhanced.continueClicked.addOnce(new CompilerGenerated.VoidCallable(() => showLevelProgress(node, time)));
		}
		else
			showLevelProgress(node, time);
	}
	
	private void showLevelProgress(FinishTrainingNode node, double time)
	{
		PromotionBundle promotionBundle = null;
		// Intermediate also kills the interstitial ad before the Propack promotion. Whenever
		// PromotionBundle.create returns null, exit runs at once instead of waiting for
		// promotionClosed.
		if (trainingLevel == ProgressStore.TrainingLevel.Intermediate)
		{
			App.Instance().killInterstitialAd();
			promotionBundle = PromotionBundle.create(PromotionBundle.PromotionName.Propack, "TrainingMenu");
			if (promotionBundle != null)
				promotionBundle.promotionClosed.addOnce(new CompilerGenerated.VoidCallable(() =>
				{
					exit();
				}));
			else
				exit();
		}
		else if (trainingLevel == ProgressStore.TrainingLevel.Advance || trainingLevel == ProgressStore.TrainingLevel.Pro || trainingLevel == ProgressStore.TrainingLevel.SuperStar)
		{
			// Advance maps to Elite, Pro to Dominator and SuperStar to Beacher; Novice takes the
			// final else and exits with no promotion.
			PromotionBundle.PromotionName promotionName = PromotionBundle.PromotionName.None;
			if (trainingLevel == ProgressStore.TrainingLevel.Advance)
				promotionName = PromotionBundle.PromotionName.Elite;
			else if (trainingLevel == ProgressStore.TrainingLevel.Pro)
				promotionName = PromotionBundle.PromotionName.Dominator;
			else
				promotionName = PromotionBundle.PromotionName.Beacher;
			promotionBundle = PromotionBundle.create(promotionName, "TrainingMenu");
			if (promotionBundle != null)
				promotionBundle.promotionClosed.addOnce(new CompilerGenerated.VoidCallable(exit));
			else
				exit();
		}
		else
			exit();
	}
	
	private void waitAfterLevelProgress(FinishTrainingNode node, double time)
	{
		// Skipped while levelProgress is null; otherwise it is shown fully and its ok signal leads
		// to exit.
		if (levelProgress != null)
		{
			levelProgress.alpha = 1;
			levelProgress.ok.add(new CompilerGenerated.VoidCallable(exit));
		}
	}
	
	protected override bool won
	{
		get
		{
			return node.finish.won;
		}
	}
	
	protected override string matchType
	{
		get
		{
			return "Boss";
		}
	}
	
	protected override string formattedLocalizationStr(string localizedText)
	{
		// Checks run in order and the first matching group wins: a Novice id gives the localized
		// "boss" string followed by 1, and a final boss id gives "superBoss".
		string bossLabel = string.Empty;
		FinishTrainingNode node = this.node;
		if (GameModes.isNovice(node.config.id))
			bossLabel = StringsStore.Get("boss") + "1";
		else if (GameModes.isIntermediate(node.config.id))
			bossLabel = StringsStore.Get("boss") + "2";
		else if (GameModes.isAdvance(node.config.id))
			bossLabel = StringsStore.Get("boss") + "3";
		else if (GameModes.isFinalBoss(node.config.id))
			bossLabel = StringsStore.Get("superBoss");
		// Fills the boss label into "Level /#" and the opponent name; bossLabel stays empty for ids
		// matching no boss group.
		localizedText = localizedText.Replace("Level /#", "Level #" + bossLabel).Replace("[PLAYER NAME]", node.config.opponent.fullName);
		return localizedText;
	}
	
	protected override string flurryGameMode
	{
		get
		{
			return "training";
		}
	}
	
	protected override ICallable continueButtonCallback
	{
		get
		{
			// The scorecard continue action leads to the level-progress jump.
			return new CompilerGenerated.VoidCallable(skipToLevelProgress);
		}
	}
}
