/*
 * Start keeps each PositionInFive whose entity also has Position, Ball and Pause. Update then
 * works from the ball's current point and velocity, using this frame's deltaTime for all five
 * frames. Paused balls are skipped and keep their last prediction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Predicts where each moving ball will be five frames ahead, and its velocity there, bouncing it
/// off the ground if it lands before then. A ball at rest is predicted where it is.
/// </summary>
[Serializable]
public class PositionInFiveSystem : MonoBehaviour
{
	[NonSerialized]
	public const int frames = 5;

	private MessageBus messageBus;
	private Engine engine;
	public List<PositionInFiveNode> nodeList = new List<PositionInFiveNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (PositionInFive positionInFive in engine.entityParent.GetComponentsInChildren<PositionInFive>())
		{
			PositionInFiveNode node = new PositionInFiveNode();
			node.positionInFive = positionInFive;
			node.position = positionInFive.GetComponent<Position>();
			node.motion = positionInFive.GetComponent<Ball>();
			node.pause = positionInFive.GetComponent<Pause>();
			// Entities lacking any of the three components are never predicted.
			if (node.position && node.motion && node.pause)
				nodeList.Add(node);
		}
	}

	public virtual void Update()
	{
		// At 60 frames a second, deltaTime is about 0.0167, so time is about 0.083 seconds.
		double time = frames * Time.deltaTime;
		for (int i = 0; i < nodeList.Count; i++)
		{
			PositionInFiveNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			Point3d point = node.position.point;
			Vector3d velocity = node.motion.velocity;
			if (!node.motion.isActive)
			{
				node.positionInFive.point.assign(point);
				node.positionInFive.velocity.reset(0, 0, 0);
				continue;
			}
			// Height follows constant gravity, while x and y move in straight lines at their
			// current speed.
			double z = point.z + velocity.z * time - 0.5 * GameConfig.gravity * time * time;
			double vz = velocity.z - GameConfig.gravity * time;
			// A height below ground is mirrored about z = 0, and the height and vertical speed are
			// both scaled by bounciness; at most one bounce is modelled.
			if (z < 0)
			{
				z = -z * node.motion.bounciness;
				vz = -vz * node.motion.bounciness;
			}
			node.positionInFive.point.reset(point.x + velocity.x * time, point.y + velocity.y * time, z);
			node.positionInFive.velocity.reset(velocity.x, velocity.y, vz);
		}
	}
}
