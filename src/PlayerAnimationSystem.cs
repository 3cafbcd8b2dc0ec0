using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays each player's animation label on the entity's Animation, if it has one, and brings a
/// finished stroke (forehand, backhand, smash) back to the waiting pose once the player's follow
/// through time has passed.
/// </summary>
[Serializable]
public class PlayerAnimationSystem : MonoBehaviour
{
	/// <summary>The follow through of a player whose config gives none.</summary>
	[NonSerialized]
	public const double defaultFollowThroughTime = 0.5;

	private MessageBus messageBus;
	private Engine engine;
	public List<PlayerAnimationNode> nodeList = new List<PlayerAnimationNode>();
	private List<string> shownLabel = new List<string>();
	private List<double> shownTime = new List<double>();
	private List<double> followThrough = new List<double>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (PlayerAnimation animation in engine.entityParent.GetComponentsInChildren<PlayerAnimation>())
		{
			PlayerAnimationNode node = new PlayerAnimationNode();
			node.animation = animation;
			node.player = animation.GetComponent<Player>();
			node.events = animation.GetComponent<PlayerEvents>();
			node.pause = animation.GetComponent<Pause>();
			node.entity = animation.gameObject;
			if (!node.player || !node.events || !node.pause)
				continue;
			PlayerConfigComponent config = animation.GetComponent<PlayerConfigComponent>();
			double time = config && config.playerConfig != null ? config.playerConfig.followThroughTime : 0;
			nodeList.Add(node);
			shownLabel.Add(null);
			shownTime.Add(0);
			followThrough.Add(time > 0 ? time : defaultFollowThroughTime);
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			PlayerAnimationNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			string label = node.animation.label;
			if (label != shownLabel[i])
			{
				shownLabel[i] = label;
				shownTime[i] = 0;
				Animation clip = node.entity.GetComponent<Animation>();
				if (clip)
					clip.Play(label);
				continue;
			}
			shownTime[i] += Time.deltaTime;
			if (isStroke(label) && shownTime[i] >= followThrough[i])
				node.animation.label = node.animation.waitLabel;
		}
	}

	private static bool isStroke(string label)
	{
		return label == "forehand" || label == "backhand" || label == "smash";
	}
}
