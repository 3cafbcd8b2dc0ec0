/*
 * Start builds one node per Scorecard entity. Each node takes Participants and the match config
 * from the scorecard itself, or else from the first one found under the entity parent. Each frame,
 * Update totals both players' games across all five set slots. If the total rises while nobody has
 * won, a ScorecardDisplay is created, and fade then raises its alpha, holds it, lowers it and
 * finally destroys it. The lists gamesSeen, shown and shownTime are indexed in step with nodeList,
 * so they must always be added to together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the scorecard between games: when a game is won and the match goes on, a scorecard of the
/// match so far fades in over Scorecard.scorecardTransitionTime, stays for showTime seconds and
/// fades out again (the next serve waits MatchSystem.gameDelay). The scorecard entity's display is
/// visible meanwhile.
/// </summary>
[Serializable]
public class ScorecardSystem : MonoBehaviour
{
	[NonSerialized]
	public const double showTime = 2.5;

	private MessageBus messageBus;
	private Engine engine;
	public List<ScorecardNode> nodeList = new List<ScorecardNode>();
	private List<int> gamesSeen = new List<int>();
	private List<ScorecardDisplay> shown = new List<ScorecardDisplay>();
	private List<double> shownTime = new List<double>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		Participants matchParticipants = engine.entityParent.GetComponentInChildren<Participants>();
		MatchConfigComponent matchConfig = engine.entityParent.GetComponentInChildren<MatchConfigComponent>();
		foreach (Scorecard scorecard in engine.entityParent.GetComponentsInChildren<Scorecard>())
		{
			ScorecardNode node = new ScorecardNode();
			node.scorecard = scorecard;
			node.display = scorecard.GetComponent<STDisplay>();
			node.participants = scorecard.GetComponent<Participants>() ? scorecard.GetComponent<Participants>() : matchParticipants;
			MatchConfigComponent config = scorecard.GetComponent<MatchConfigComponent>() ? scorecard.GetComponent<MatchConfigComponent>() : matchConfig;
			node.matchConfig = config ? config.matchConfig : null;
			if (!node.display || !node.participants || node.matchConfig == null)
				continue;
			node.display.visible = false;
			nodeList.Add(node);
			// A value of -1 means no total has been seen yet. On the first frame the count is only
			// recorded, so games played before Start never bring up a card.
			gamesSeen.Add(-1);
			shown.Add(null);
			shownTime.Add(0);
		}
	}

	public virtual void OnDestroy()
	{
		for (int i = 0; i < shown.Count; i++)
			if (shown[i])
				UnityEngine.Object.Destroy(shown[i].gameObject);
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			ScorecardNode node = nodeList[i];
			Participants participants = node.participants;
			if (participants.player1 == null || participants.player2 == null)
				continue;
			int games = totalGames(participants.player1) + totalGames(participants.player2);
			bool over = participants.player1.score.won || participants.player2.score.won;
			bool gameWon = gamesSeen[i] >= 0 && games > gamesSeen[i];
			gamesSeen[i] = games;
			// When a game is won while a card is still on screen, no new card starts. The card
			// already showing just runs out its time.
			if (gameWon && !over && !shown[i])
				show(i);
			if (shown[i])
				fade(i);
		}
	}

	private static int totalGames(PlayerEntityWrapper player)
	{
		ScoreConfig s = player.scoreConfig;
		return s.set1 + s.set2 + s.set3 + s.set4 + s.set5;
	}

	private void show(int i)
	{
		ScorecardNode node = nodeList[i];
		ScorecardDisplay scorecard = ScorecardDisplay.create(node.matchConfig.numberOfSets, false);
		scorecard.setScore(node.participants, node.matchConfig.gameModeLogoName, ScoreRules.scoreType(node.matchConfig));
		Vector3 position = scorecard.transform.localPosition;
		position.z = (float)GameDisplayDepths.scoreCard;
		scorecard.transform.localPosition = position;
		scorecard.alpha = 0;
		shown[i] = scorecard;
		shownTime[i] = 0;
		node.display.visible = true;
	}

	private void fade(int i)
	{
		shownTime[i] += Time.deltaTime;
		double time = shownTime[i];
		double fade = Scorecard.scorecardTransitionTime;
		if (time >= showTime + fade)
		{
			UnityEngine.Object.Destroy(shown[i].gameObject);
			shown[i] = null;
			nodeList[i].display.visible = false;
			return;
		}
		// With fade length f, alpha is min(time, 2.5 + f - time) / f, capped at 1. For example, if
		// f = 0.5, alpha is 0.5 at 0.25 s, stays at 1 from 0.5 s to 2.5 s, drops back to 0.5 at
		// 2.75 s, and at 3.0 s the check above destroys the card.
		shown[i].alpha = (float)Math.Min(1, Math.Min(time, showTime + fade - time) / fade);
	}
}
