using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the drill's placement targets on the far half: each display stands at its target's
/// centre, sized to the target, and shows until the drill is over. A display for the attempt's
/// target (index -1) moves on with each attempt; without targets it stays hidden.
/// </summary>
[Serializable]
public class PlacementTargetDisplaySystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	private Participants participants;
	public List<PlacementTargetDisplayNode> nodeList = new List<PlacementTargetDisplayNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		participants = engine.entityParent.GetComponentInChildren<Participants>();
		PracticeComponent practice = engine.entityParent.GetComponentInChildren<PracticeComponent>();
		PlacementTargetComponent target = engine.entityParent.GetComponentInChildren<PlacementTargetComponent>();
		foreach (PlacementTargetDisplay display in engine.entityParent.GetComponentsInChildren<PlacementTargetDisplay>())
			if (practice && target && participants && display.GetComponent<Position>() && display.GetComponent<STDisplay>())
				nodeList.Add(new PlacementTargetDisplayNode(display, practice, target));
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			PlacementTargetDisplayNode node = nodeList[i];
			PlacementTarget shown = node.display.index >= 0 ? node.target.targetFor(node.display.index) : node.target.targetFor(node.practice.attempts);
			STDisplay display = node.display.GetComponent<STDisplay>();
			display.visible = shown != null && !node.practice.finished;
			if (shown == null)
				continue;
			int far = -participants.player1.state.courtSide;
			node.display.GetComponent<Position>().point.reset(shown.centreX, far * shown.centreDepth, 0);
			node.display.transform.localScale = new Vector3((float)(shown.xMax - shown.xMin), (float)((shown.depthMax - shown.depthMin) * RenderSystem.depthScale), 1f);
		}
	}
}
