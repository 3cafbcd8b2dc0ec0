using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows how well the player timed each shot. When the player hits, the pracometer takes the
/// timing (how far the ball had come past the point where it is best met, against the racquet's
/// reach: 1 early, -1 late; for a serve, how far above the smash sweet spot) and whether the shot
/// was perfect, and shows for Pracometer.showTime seconds, its marker sliding to the timing.
/// </summary>
[Serializable]
public class PracometerSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	private HitSystem hitSystem;
	public List<PracometerNode> nodeList = new List<PracometerNode>();
	private List<bool> wasHit = new List<bool>();
	// Where the ball was at the end of the last frame: where it is met in this one, as the shot is
	// played before the ball moves on.
	private Point3d last = new Point3d();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		hitSystem = engine.systemParent.GetComponent<HitSystem>();
		HitUser user = engine.entityParent.GetComponentInChildren<HitUser>();
		Hitting hitting = user ? user.GetComponent<Hitting>() : null;
		foreach (Pracometer pracometer in engine.entityParent.GetComponentsInChildren<Pracometer>())
		{
			if (!hitting)
				continue;
			PracometerNode node = new PracometerNode();
			node.pracometer = pracometer;
			node.hitting = hitting;
			nodeList.Add(node);
			wasHit.Add(false);
		}
	}

	public virtual void Update()
	{
		double time = Time.deltaTime;
		for (int i = 0; i < nodeList.Count; i++)
		{
			PracometerNode node = nodeList[i];
			Pause pause = node.pracometer.GetComponent<Pause>();
			if (pause && pause.paused)
				continue;
			Player player = node.hitting.GetComponent<Player>();
			if (player.hitBall && !wasHit[i])
				show(node.pracometer, player);
			wasHit[i] = player.hitBall;
			last.assign(player.ball.position);
			node.pracometer.remaining = Math.Max(0, node.pracometer.remaining - time);
			STDisplay display = node.pracometer.GetComponent<STDisplay>();
			if (display)
				display.visible = node.pracometer.remaining > 0;
			PositionSlider slider = node.pracometer.GetComponent<PositionSlider>();
			if (slider)
				slider.slide(time);
		}
	}

	private void show(Pracometer pracometer, Player player)
	{
		Point3d me = player.GetComponent<Position>().point;
		Point3d ball = last;
		RacquetComponent racquet = player.GetComponent<RacquetComponent>();
		double reach = Math.Max(racquet && racquet.racquet != null ? racquet.racquet.maximumReach : 0, HitSystem.minimumReach);
		double early = player.isServing ? ball.z - GameConfig.smashSweetSpot.z : (ball.y - me.y) * -player.courtSide;
		pracometer.timing = Math.Max(-1, Math.Min(1, early / reach));
		pracometer.perfect = hitSystem && hitSystem.perfect;
		pracometer.remaining = Pracometer.showTime;
		PositionSlider slider = pracometer.GetComponent<PositionSlider>();
		if (slider)
			slider.target = pracometer.timing;
	}
}
