using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Feeds the drills' deliveries. A ball machine fires when its countdown runs out: the ball leaves
/// the machine at height and flies to the delivery on the player's half, the machine's hitBall
/// and swingRacquet are raised for a frame (so the player reacts and runs, and the machine's
/// animation fires), and its Hitting holds the aim. A feeding opponent, which plays its own shots,
/// has each shot it hits sent on to its next delivery instead.
/// </summary>
[Serializable]
public class BallMachineSystem : MonoBehaviour
{
	/// <summary>The height the machine fires from, in feet.</summary>
	[NonSerialized]
	public const double height = 3;

	private MessageBus messageBus;
	private Engine engine;
	public List<BallMachineNode> nodeList = new List<BallMachineNode>();
	private List<bool> raised = new List<bool>();
	private List<bool> wasHit = new List<bool>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (BallMachine machine in engine.entityParent.GetComponentsInChildren<BallMachine>())
		{
			BallMachineNode node = new BallMachineNode();
			node.ballMachine = machine;
			node.events = machine.GetComponent<PlayerEvents>();
			node.pause = machine.GetComponent<Pause>();
			if (node.events && node.pause && machine.GetComponent<Player>())
			{
				nodeList.Add(node);
				raised.Add(false);
				wasHit.Add(false);
			}
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			BallMachineNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			Player player = node.ballMachine.GetComponent<Player>();
			if (node.ballMachine.GetComponent<HitAi>())
			{
				if (player.hitBall && !wasHit[i])
					send(node.ballMachine, player);
				wasHit[i] = player.hitBall;
				continue;
			}
			if (raised[i])
			{
				player.hitBall = false;
				node.events.swingRacquet = false;
				raised[i] = false;
			}
			if (node.ballMachine.countdown < 0)
				continue;
			node.ballMachine.countdown -= Time.deltaTime;
			if (node.ballMachine.countdown > 0)
				continue;
			node.ballMachine.countdown = -1;
			Point3d at = node.ballMachine.GetComponent<Position>().point;
			player.ball.position.reset(at.x, at.y, height);
			if (send(node.ballMachine, player))
			{
				player.ball.state.inPlay = true;
				player.ball.display.visible = true;
				player.hitBall = true;
				node.events.swingRacquet = true;
				raised[i] = true;
			}
		}
	}

	/// <summary>
	/// Sends the ball from where it is to the machine's next delivery; false when it has none.
	/// </summary>
	private bool send(BallMachine machine, Player player)
	{
		Delivery delivery = machine.take();
		if (delivery == null || player.opponent == null)
			return false;
		Hitting hitting = machine.GetComponent<Hitting>();
		Point3d aim = hitting ? hitting.target : new Point3d();
		aim.reset(delivery.x, player.opponent.state.courtSide * delivery.depth, 0);
		launch(player.ball, aim, delivery.speed);
		return true;
	}

	/// <summary>
	/// Sends the ball to land on the target at about the given ground speed (feet per second),
	/// slower where needed to pass the net with HitSystem's clearance.
	/// </summary>
	public static void launch(BallEntityWrapper ball, Point3d target, double speed)
	{
		Point3d from = ball.position;
		double g = GameConfig.gravity;
		double dx = target.x - from.x;
		double dy = target.y - from.y;
		double time = Math.Max(1, Math.Sqrt(dx * dx + dy * dy)) / Math.Max(speed, HitSystem.minimumSpeed);
		if (from.y * target.y < 0)
		{
			// The height over the net is z0 (1 - part) + g/2 part (1 - part) t^2, part being the
			// share of the flight before the net.
			double part = Math.Abs(from.y) / Math.Abs(from.y - target.y);
			double needed = (BallPhysicsSystem.netHeight + HitSystem.netClearance - from.z * (1 - part)) / (0.5 * g * part * (1 - part));
			if (time * time < needed)
				time = Math.Sqrt(needed);
		}
		ball.state.velocity.reset(dx / time, dy / time, (0.5 * g * time * time - from.z) / time);
		ball.state.backSpin = 1;
		ball.state.bounces = 0;
		ball.state.isActive = true;
	}
}
