using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animates the ball machines: when one fires (its swingRacquet) it plays "fireLeft" or
/// "fireRight", to the side of its aim, for fireTime seconds, then "idle" again. The label is
/// kept on the BallMachine and played on the display's Animation where it has one; the machine
/// stays shown.
/// </summary>
[Serializable]
public class BallMachineAnimationSystem : MonoBehaviour
{
	[NonSerialized]
	public const double fireTime = 0.4;

	private MessageBus messageBus;
	private Engine engine;
	public List<BallMachineAnimationNode> nodeList = new List<BallMachineAnimationNode>();
	private List<double> remaining = new List<double>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (BallMachine machine in engine.entityParent.GetComponentsInChildren<BallMachine>())
		{
			Hitting hitting = machine.GetComponent<Hitting>();
			PlayerEvents events = machine.GetComponent<PlayerEvents>();
			STDisplay display = machine.GetComponent<STDisplay>();
			Pause pause = machine.GetComponent<Pause>();
			// A feeding opponent is drawn as a player, not as a machine.
			if (hitting && events && display && pause && !machine.GetComponent<HitAi>())
			{
				nodeList.Add(new BallMachineAnimationNode(machine, hitting, events, display, pause));
				remaining.Add(0);
			}
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			BallMachineAnimationNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			node.display.visible = true;
			if (node.events.swingRacquet)
			{
				play(node, node.hitting.target.x < 0 ? "fireLeft" : "fireRight");
				remaining[i] = fireTime;
			}
			else if (remaining[i] > 0)
			{
				remaining[i] -= Time.deltaTime;
				if (remaining[i] <= 0)
					play(node, "idle");
			}
		}
	}

	private void play(BallMachineAnimationNode node, string label)
	{
		node.ballMachine.label = label;
		Animation animation = node.display.GetComponent<Animation>();
		if (animation)
			animation.Play(label);
	}
}
