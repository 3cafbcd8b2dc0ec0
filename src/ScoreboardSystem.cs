using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the running score on each scoreboard entity's text, a line a player: the server marked
/// with *, then the short name, the sets won and the games of the current set (in a sets match),
/// the games (in a games match), and the points called as ScoreRules calls them.
/// </summary>
[Serializable]
public class ScoreboardSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<ScoreboardNode> nodeList = new List<ScoreboardNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		Participants matchParticipants = engine.entityParent.GetComponentInChildren<Participants>();
		MatchConfigComponent matchConfig = engine.entityParent.GetComponentInChildren<MatchConfigComponent>();
		foreach (Scoreboard scoreboard in engine.entityParent.GetComponentsInChildren<Scoreboard>())
		{
			Participants participants = scoreboard.GetComponent<Participants>();
			if (!participants)
				participants = matchParticipants;
			MatchConfigComponent config = scoreboard.GetComponent<MatchConfigComponent>();
			if (!config)
				config = matchConfig;
			if (participants && config && config.matchConfig != null)
				nodeList.Add(new ScoreboardNode(scoreboard, participants, config.matchConfig));
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			ScoreboardNode node = nodeList[i];
			if (node.participants.player1 == null || node.participants.player2 == null)
				continue;
			string score = line(node, node.participants.player1) + "\n" + line(node, node.participants.player2);
			tk2dTextMesh text = node.scoreboard.GetComponent<tk2dTextMesh>();
			if (!text)
				text = node.scoreboard.gameObject.AddComponent<tk2dTextMesh>();
			if (text.text != score)
			{
				text.text = score;
				text.Commit();
			}
		}
	}

	private string line(ScoreboardNode node, PlayerEntityWrapper player)
	{
		string name = player.config != null ? player.config.shortName : string.Empty;
		string result = (node.participants.server == player ? "* " : "  ") + name;
		string type = ScoreRules.scoreType(node.match);
		if (type == ScoreType.sets)
		{
			// Once the match is won, the last set played.
			Participants participants = node.participants;
			int set = ScoreRules.currentSet(participants);
			if (participants.player1.score.won || participants.player2.score.won)
				set = Math.Max(1, participants.player1.score.sets + participants.player2.score.sets);
			result += " " + player.score.sets + " " + ScoreRules.getGames(player, set);
		}
		else if (type == ScoreType.games)
			result += " " + player.scoreConfig.set1;
		return result + " " + ScoreRules.pointsCall(node.participants, node.match, player);
	}
}
