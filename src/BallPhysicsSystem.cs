using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies each active ball under gravity and reports to the match's PointState what UpdatePlaySystem
/// judges: each bounce (where, and how many since the last hit), a ball stopped by the net, a ball
/// that clips the net cord and goes over, and a ball in play that leaves the area around the court.
/// </summary>
[Serializable]
public class BallPhysicsSystem : MonoBehaviour
{
	/// <summary>The net's height at the centre, in feet.</summary>
	[NonSerialized]
	public const double netHeight = 3;
	/// <summary>A ball crossing the net lower than this above it touches the cord.</summary>
	[NonSerialized]
	public const double netCordHeight = 0.25;
	/// <summary>Beyond these distances from the centre a ball has left the court's surroundings.</summary>
	[NonSerialized]
	public const double outOfBoundsX = 40;
	[NonSerialized]
	public const double outOfBoundsY = 70;
	/// <summary>A bounce that leaves the ball slower than this upward (ft/s) leaves it rolling.</summary>
	[NonSerialized]
	public const double rollingSpeed = 2;

	private MessageBus messageBus;
	private Engine engine;
	private PointState point;
	public List<BallPhysicsNode> nodeList = new List<BallPhysicsNode>();
	private Point3d last = new Point3d();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		point = engine.entityParent.GetComponentInChildren<PointState>();
		foreach (Ball ball in engine.entityParent.GetComponentsInChildren<Ball>())
		{
			Position position = ball.GetComponent<Position>();
			Audio audio = ball.GetComponent<Audio>();
			Pause pause = ball.GetComponent<Pause>();
			if (position && audio && pause)
				nodeList.Add(new BallPhysicsNode(position, ball, audio, pause));
		}
	}

	public virtual void Update()
	{
		double time = Time.deltaTime;
		for (int i = 0; i < nodeList.Count; i++)
		{
			BallPhysicsNode node = nodeList[i];
			if (node.pause.paused || !node.motion.isActive)
				continue;
			move(node, time);
		}
	}

	private void move(BallPhysicsNode node, double time)
	{
		Point3d p = node.position.point;
		Vector3d v = node.motion.velocity;
		last.assign(p);

		if (p.z <= 0 && v.z == 0)
		{
			// Rolling: the ground slows it down.
			p.x += v.x * time;
			p.y += v.y * time;
			double slow = Math.Max(0, 1 - time);
			v.x *= slow;
			v.y *= slow;
		}
		else
		{
			p.x += v.x * time;
			p.y += v.y * time;
			p.z += v.z * time - 0.5 * GameConfig.gravity * time * time;
			v.z -= GameConfig.gravity * time;
		}

		if (last.y != 0 && (p.y == 0 || (last.y < 0) != (p.y < 0)))
			crossNet(node, p, v);

		if (p.z < 0 && v.z < 0)
			bounce(node, p, v);

		if (node.motion.inPlay && point != null && (Math.Abs(p.x) > outOfBoundsX || Math.Abs(p.y) > outOfBoundsY))
			point.outOfBounds = true;
	}

	private void crossNet(BallPhysicsNode node, Point3d p, Vector3d v)
	{
		double part = last.y / (last.y - p.y);
		double height = last.z + (p.z - last.z) * part;
		if (height < netHeight)
		{
			// Stopped by the net: it drops back on the hitter's side.
			p.y = last.y < 0 ? -GameSize.ballRadius : GameSize.ballRadius;
			v.x *= 0.2;
			v.y *= -0.1;
			if (point != null && node.motion.inPlay)
				point.hitNet = true;
		}
		else if (height < netHeight + netCordHeight)
		{
			// Clips the cord and goes over, slowed down and popped up.
			v.x *= 0.5;
			v.y *= 0.5;
			v.z = Math.Abs(v.z) * 0.3;
			if (point != null && node.motion.inPlay)
				point.hitNetAndOver = true;
		}
	}

	private void bounce(BallPhysicsNode node, Point3d p, Vector3d v)
	{
		Ball ball = node.motion;
		double part = last.z / (last.z - p.z);
		double x = last.x + (p.x - last.x) * part;
		double y = last.y + (p.y - last.y) * part;

		p.z = -p.z * ball.bounciness;
		v.z = -v.z * ball.bounciness;
		v.x *= ball.friction * ball.backSpin;
		v.y *= ball.friction * ball.backSpin;
		if (v.z < rollingSpeed)
		{
			p.z = 0;
			v.z = 0;
		}

		ball.bounces++;
		if (point != null && ball.inPlay)
		{
			point.bounce = true;
			point.bounceCount = ball.bounces;
			point.bounceLocation.reset(x, y, 0);
		}
	}
}
