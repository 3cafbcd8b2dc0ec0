using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks where the ball last bounced: at each bounce of the match's ball the bounce display moves to
/// the spot and shows for showTime seconds of unpaused play.
/// </summary>
[Serializable]
public class BounceDisplaySystem : MonoBehaviour
{
	[NonSerialized]
	public const double showTime = 1;

	private MessageBus messageBus;
	private Engine engine;
	private Ball ball;
	private Position ballPosition;
	private int lastBounces;
	public List<BounceDisplayNode> nodeList = new List<BounceDisplayNode>();
	private List<double> remaining = new List<double>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		ball = engine.entityParent.GetComponentInChildren<Ball>();
		if (ball)
			ballPosition = ball.GetComponent<Position>();
		foreach (BounceDisplay bounce in engine.entityParent.GetComponentsInChildren<BounceDisplay>())
		{
			BounceDisplayNode node = new BounceDisplayNode();
			node.bounce = bounce;
			node.display = bounce.GetComponent<STDisplay>();
			node.position = bounce.GetComponent<Position>();
			node.pause = bounce.GetComponent<Pause>();
			if (!node.display || !node.position || !node.pause)
				continue;
			node.display.visible = false;
			nodeList.Add(node);
			remaining.Add(0);
		}
	}

	public virtual void Update()
	{
		if (!ball || !ballPosition)
			return;
		// A count that went up is a new bounce; it goes back to 0 at each hit.
		bool bounced = ball.isActive && ball.bounces > lastBounces;
		lastBounces = ball.bounces;
		for (int i = 0; i < nodeList.Count; i++)
		{
			BounceDisplayNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			if (bounced)
			{
				node.position.point.reset(ballPosition.point.x, ballPosition.point.y, 0);
				node.display.visible = true;
				remaining[i] = showTime;
			}
			else if (node.display.visible)
			{
				remaining[i] -= Time.deltaTime;
				if (remaining[i] <= 0)
					node.display.visible = false;
			}
		}
	}
}
