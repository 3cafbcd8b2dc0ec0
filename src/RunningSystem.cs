using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves each running player straight toward its Running target at the player's run speed, shows
/// the run animation on the way and the waiting pose on arrival.
/// </summary>
[Serializable]
public class RunningSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<RunningNode> nodeList = new List<RunningNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (Running runner in engine.entityParent.GetComponentsInChildren<Running>())
		{
			PlayerAnimation animation = runner.GetComponent<PlayerAnimation>();
			Position position = runner.GetComponent<Position>();
			Player player = runner.GetComponent<Player>();
			PlayerConfigComponent config = runner.GetComponent<PlayerConfigComponent>();
			Pause pause = runner.GetComponent<Pause>();
			if (animation && position && player && config && config.playerConfig != null && pause)
				nodeList.Add(new RunningNode(runner, animation, position, player, config.playerConfig, pause));
		}
	}

	public virtual void Update()
	{
		double time = Time.deltaTime;
		for (int i = 0; i < nodeList.Count; i++)
		{
			RunningNode node = nodeList[i];
			if (node.pause.paused || !node.runner.isRunning)
				continue;
			Point3d point = node.position.point;
			Point3d target = node.runner.target;
			double dx = target.x - point.x;
			double dy = target.y - point.y;
			double distance = Math.Sqrt(dx * dx + dy * dy);
			double step = node.skills.runSpeed * time;
			if (distance <= step)
			{
				point.x = target.x;
				point.y = target.y;
				node.runner.isRunning = false;
				if (node.animation.label == "run")
					node.animation.label = node.animation.waitLabel;
			}
			else
			{
				point.x += dx / distance * step;
				point.y += dy / distance * step;
				// A stroke or a serve in progress keeps its own animation.
				if (node.animation.label == "wait" || node.animation.label == node.animation.waitLabel)
					node.animation.label = "run";
			}
		}
	}
}
