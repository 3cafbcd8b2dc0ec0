using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the flame behind a flaming shot: from the hit until the ball's first bounce the flame
/// follows the ball; at other times it is hidden.
/// </summary>
[Serializable]
public class FlameTrailSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	private HitSystem hitSystem;
	public List<FlameTrailNode> nodeList = new List<FlameTrailNode>();
	private bool burning;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		hitSystem = engine.systemParent.GetComponent<HitSystem>();
		Ball ball = engine.entityParent.GetComponentInChildren<Ball>();
		if (!ball)
			return;
		BallEntityWrapper wrapper = new BallEntityWrapper(ball.gameObject);
		foreach (FlameTrail flame in engine.entityParent.GetComponentsInChildren<FlameTrail>())
		{
			STDisplay display = flame.GetComponent<STDisplay>();
			Pause pause = flame.GetComponent<Pause>();
			Position position = flame.GetComponent<Position>();
			if (!display || !pause || !position)
				continue;
			display.visible = false;
			nodeList.Add(new FlameTrailNode(flame, display, pause, wrapper, position));
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			FlameTrailNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			Ball ball = node.ballWrapper.state;
			// Each hit lights or puts out the flame as its shot was flaming or not.
			if (hitSystem && isHit(node.ballWrapper))
				burning = hitSystem.flaming;
			if (!ball.isActive || ball.bounces > 0)
				burning = false;
			node.display.visible = burning;
			if (burning)
				node.position.point.assign(node.ballWrapper.position);
		}
	}

	private bool isHit(BallEntityWrapper ball)
	{
		foreach (Player player in engine.entityParent.GetComponentsInChildren<Player>())
			if (player.hitBall && player.ball != null && player.ball.entity == ball.entity)
				return true;
		return false;
	}
}
