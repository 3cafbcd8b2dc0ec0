using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts down each player's Reaction and, when it runs out, raises the PlayerEvents flag the
/// reaction names. The flag stays up for one frame: it is lowered at the start of the next Update.
/// </summary>
[Serializable]
public class ReactionSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<ReactionNode> nodeList = new List<ReactionNode>();
	// The event each node raised in the last frame, lowered in this one.
	private List<string> raised = new List<string>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (Reaction reaction in engine.entityParent.GetComponentsInChildren<Reaction>())
		{
			ReactionNode node = new ReactionNode();
			node.reaction = reaction;
			node.events = reaction.GetComponent<PlayerEvents>();
			node.pause = reaction.GetComponent<Pause>();
			if (node.events && node.pause)
			{
				nodeList.Add(node);
				raised.Add(null);
			}
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			ReactionNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			if (raised[i] != null)
			{
				node.events.setEventStatus(raised[i], false);
				raised[i] = null;
			}
			if (!node.reaction.isReacting)
				continue;
			node.reaction.timeRemaining -= Time.deltaTime;
			if (node.reaction.timeRemaining <= 0)
			{
				node.reaction.isReacting = false;
				node.events.setEventStatus(node.reaction.eventName, true);
				raised[i] = node.reaction.eventName;
			}
		}
	}
}
