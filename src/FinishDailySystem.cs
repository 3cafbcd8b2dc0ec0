/*
 * Runs the end-of-match screens for a daily challenge as a timed list of steps, with the same fade
 * helpers as the boss training finish. Awake builds the node from components on the
 * FinishComponentWrapper object and installs the short list, which blurs the court and fades the
 * scorecard straight in. initializeMessages sets the win or loss text, starts loading the
 * character model and decides whether the exit button leads to a Dominator pack promotion. The
 * component stays disabled until the model has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class FinishDailySystem : FinishBaseSystem
{
	/// <summary>
	/// Longer list with message fades and showBragging; Awake installs endStatesNoBragg instead.
	/// </summary>
	private System.Collections.Generic.List<SequenceState> endStatesBragg;
	
	private System.Collections.Generic.List<SequenceState> endStatesNoBragg;
	
	private AlphaChannel person;
	
	private AlphaChannel message;
	
	private AlphaChannel subMessage;
	
	public FinishMessage finishMessage;
	
	private AlphaChannel buttons;
	
	public FinishDailySystem()
	{
		endStatesBragg = new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(1.9f, new CompilerGenerated.FinishDailyStepCallable(blurCourt), false), new SequenceState(2, new CompilerGenerated.FinishDailyStepCallable(showMessage1), true), new SequenceState(2.3f, new CompilerGenerated.FinishDailyStepCallable(showMessage2), true), new SequenceState(2.6f, new CompilerGenerated.FinishDailyStepCallable(showMessage3), true), new SequenceState(2.9f, new CompilerGenerated.FinishDailyStepCallable(waitMessage), false), new SequenceState(10005.8f, new CompilerGenerated.FinishDailyStepCallable(hideMessage), true), new SequenceState(10006, new CompilerGenerated.FinishDailyStepCallable(showScorecard), true), new SequenceState(10006.2f, new CompilerGenerated.FinishStepCallable(showBragging), true), new SequenceState(10006.7f, new CompilerGenerated.FinishStepCallable(waitAtEnd), false)});
		// Blur at 1.9, scorecard fade from 2, hold from 2.2.
		endStatesNoBragg = new System.Collections.Generic.List<SequenceState>(new SequenceState[]{new SequenceState(1.9f, new CompilerGenerated.FinishDailyStepCallable(blurCourt), false), new SequenceState(2, new CompilerGenerated.FinishDailyStepCallable(showScorecard), true), new SequenceState(2.2f, new CompilerGenerated.FinishStepCallable(waitAtEnd), false)});
	}
	
	public override void Awake()
	{
		enabled = false;
		FinishComponentWrapper wrapper = (FinishComponentWrapper)UnityEngine.Object.FindObjectOfType(typeof(FinishComponentWrapper));
		FinishDaily finish = wrapper.GetComponent<FinishComponentWrapper>().finish as FinishDaily;
		Participants participants = wrapper.GetComponent<Participants>();
		Audio audio = wrapper.GetComponent<Audio>();
		MatchConfig matchConfig = wrapper.GetComponent<MatchConfigComponent>().matchConfig;
		if (finish != null && participants && audio && matchConfig != null)
			node = new FinishDailyNode(finish, participants, audio, matchConfig);
		// Set before initializeMessages, which shifts these times on a forfeit.
		endStates = endStatesNoBragg;
		// Matches the hideMessage time in endStatesBragg; a forfeit lowers it by 2 to 10003.8.
		scorecardTime = 10005.8f;
		finishMessage = FinishMessage.create();
		Vector3 localPosition = finishMessage.transform.localPosition;
		localPosition.z = (float)GameDisplayDepths.scoreCard;
		finishMessage.transform.localPosition = localPosition;
		initializeMessages((FinishDailyNode)node);
	}
	
	public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
	{
		base.init(storeManager, messageBus, messenger);
	}
	
	private void initializeMessages(FinishDailyNode node)
	{
		// A forfeit moves every step 2 earlier: 1.9 becomes -0.1, 2 becomes 0 and 2.2 becomes 0.2.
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
				UnityRuntimeServices.Update(enumerator, current);
			}
			scorecardTime -= 2f;
		}
		PlayerConfig config = node.participants.player1.config;
		// Subscribed before createAsync so the loaded model reaches characterLoaded.
		CharacterModel.modelCreated.add(new CompilerGenerated.CharacterModelCallable(characterLoaded));
		if (node.finish.won)
		{
			finishMessage.message = StringsStore.Get("endDailyWon1");
			finishMessage.subMessage = StringsStore.Get("endDailyWon2");
			CharacterModel.createAsync(config, CharacterModel.model4);
		}
		else
		{
			finishMessage.message = StringsStore.Get("endDailyLost1");
			finishMessage.subMessage = StringsStore.Get("endDailyLost2");
			CharacterModel.createAsync(config, CharacterModel.model5);
		}
		message = finishMessage.messageAlpha;
		subMessage = finishMessage.subMessageAlpha;
		buttons = finishMessage.buttonsAlpha;
		continueToScorecard = finishMessage.continueToScorecard;
		continueToMatchExit = finishMessage.continueToMatchExit;
		// Both counters are read from the settings store as doubles and compared exactly.
		SettingsStore settingsStore = App.Instance().storeManager.settingsStore;
		double matchCount = settingsStore.retrieve("dailyChallengeMatchCount");
		double promotionCount = settingsStore.retrieve("dominatorPackPromotion");
		// The promotion path needs a non-forfeit match, a stored daily match count of exactly 4,
		// and fewer than 3 Dominator promotions already counted. For example, count 4 with 2
		// promotions routes the exit button through continueButtonPressed, while 3 promotions or a
		// count of 5 goes straight to exit.
		if (!node.finish.forfeit && matchCount == 4 && !(promotionCount >= 3))
		{
			continueToMatchExit.OnClick += new System.Action(continueButtonPressed);
			showPromotionAd = true;
		}
		else
			continueToMatchExit.OnClick += new System.Action(exit);
		continueToScorecard.OnClick += new System.Action(skipToScorecard);
		buttons.alpha = 0;
		message.alpha = 0;
		subMessage.alpha = 0;
	}
	
	private void continueButtonPressed()
	{
		// Removed first so a second click on the same button does not repeat the promotion.
		if (continueToMatchExit)
			continueToMatchExit.OnClick -= new System.Action(continueButtonPressed);
		MatchConfig matchConfig = UnityEngine.Object.FindObjectOfType<MatchConfigComponent>().matchConfig;
		PromotionBundle promotionBundle = null;
		PromotionBundle.PromotionName promotionName = PromotionBundle.PromotionName.None;
		string matchCountKey = "dailyChallengeMatchCount";
		double matchCount = App.Instance().storeManager.settingsStore.retrieve(matchCountKey);
		// The count is read again at press time. Only a count of 4 picks Dominator and adds 1 to
		// dominatorPackPromotion, and that counter closes the gate in initializeMessages once it
		// reaches 3.
		if (matchCount == 4 && matchCountKey.Equals("dailyChallengeMatchCount"))
		{
			promotionName = PromotionBundle.PromotionName.Dominator;
			App.Instance().storeManager.settingsStore.store("dominatorPackPromotion", App.Instance().storeManager.settingsStore.retrieve("dominatorPackPromotion") + 1);
		}
		if (promotionName != PromotionBundle.PromotionName.None)
		{
			promotionBundle = PromotionBundle.create(promotionName, "Daily");
			// exit runs when the promotion closes, or immediately if no bundle could be created.
			if (promotionBundle != null)
				promotionBundle.promotionClosed.add(new CompilerGenerated.VoidCallable(exit));
			else
				exit();
		}
	}
	
	private void characterLoaded(CharacterModel character)
	{
		// One-shot handler; enabling the component starts the sequence now that person is set.
		CharacterModel.modelCreated.remove(new CompilerGenerated.CharacterModelCallable(characterLoaded));
		finishMessage.person = character;
		person = finishMessage.personAlpha;
		person.alpha = 0;
		enabled = true;
	}
	
	private void blurCourt(FinishDailyNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}
	
	private void showMessage1(FinishDailyNode node, double time)
	{
		// Alpha is time × 5: 0.1 gives 0.5 and 0.2 gives 1.
		person.alpha = (float)(time * 5);
	}
	
	private void showMessage2(FinishDailyNode node, double time)
	{
		message.alpha = (float)(time * 5);
	}
	
	private void showMessage3(FinishDailyNode node, double time)
	{
		subMessage.alpha = (float)(time * 5);
		buttons.alpha = (float)(time * 5);
	}
	
	private void waitMessage(FinishDailyNode node, double time)
	{
		person.alpha = message.alpha = subMessage.alpha = buttons.alpha = 1f;
	}
	
	private void hideMessage(FinishDailyNode node, double time)
	{
		person.alpha = message.alpha = subMessage.alpha = buttons.alpha = (float)(1 - time * 5);
	}
	
	private void showScorecard(FinishDailyNode node, double time)
	{
		// The first call zeroes and destroys the message channels; after that message is null and
		// the block is skipped.
		if (message)
		{
			person.alpha = message.alpha = subMessage.alpha = buttons.alpha = 0f;
			UnityEngine.Object.Destroy(message);
			message = null;
			UnityEngine.Object.Destroy(subMessage);
			subMessage = null;
		}
		if (!scorecard)
		{
			scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
			scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
			Vector3 localPosition = scorecard.transform.localPosition;
			localPosition.z = (float)GameDisplayDepths.finalScoreCard;
			scorecard.transform.localPosition = localPosition;
			scorecard.person = finishMessage.person;
			scorecard.alpha = 0;
			// With a promotion pending, the scorecard continue button also runs
			// continueButtonPressed.
			if (showPromotionAd)
			{
				scorecard.continueButton.OnClick += new System.Action(continueButtonPressed);
			}
		}
		scorecard.alpha = (float)(time * 5);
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
			return "Daily";
		}
	}
	
	protected override string formattedLocalizationStr(string localizedText)
	{
		FinishDailyNode node = (FinishDailyNode)this.node;
		// Fills the event title and the opponent's name into the localized template.
		localizedText = localizedText.Replace("[EVENT NAME]", node.config.title).Replace("[PLAYER NAME]", node.config.opponent.fullName);
		return localizedText;
	}
	
	protected override string flurryGameMode
	{
		get
		{
			return "daily";
		}
	}
}
