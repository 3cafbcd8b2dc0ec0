using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the user's side from its UserControl. Serving, the ball is tossed when the user touches
/// the screen, or by itself after userTossDelay. Whenever the ball is hittable (a toss above
/// serveHitHeight, or a ball coming the player's way within reach) the control is told so, and a
/// swipe it holds then swings the racquet in the swipe's direction: up the screen is deep into the
/// far court, a swipe mostly downward a drop shot.
/// </summary>
[Serializable]
public class HitUserSystem : MonoBehaviour
{
	/// <summary>Seconds from the start of the serve to the toss when the user does not touch the screen.</summary>
	[NonSerialized]
	public const double userTossDelay = 1.5;
	/// <summary>A tossed ball can be served once it is this high.</summary>
	[NonSerialized]
	public const double serveHitHeight = 6;

	private MessageBus messageBus;
	private Engine engine;
	private UserControl control;
	private HitSystem hitSystem;
	public List<HitUserNode> nodeList = new List<HitUserNode>();
	private List<bool> raised = new List<bool>();

	public virtual void init(MessageBus messageBus, Engine engine, UserControl control)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		this.control = control;
	}

	public virtual void Start()
	{
		hitSystem = engine.systemParent.GetComponent<HitSystem>();
		foreach (HitUser hit in engine.entityParent.GetComponentsInChildren<HitUser>())
		{
			HitUserNode node = new HitUserNode();
			node.hit = hit;
			node.hitting = hit.GetComponent<Hitting>();
			node.events = hit.GetComponent<PlayerEvents>();
			PlayerConfigComponent config = hit.GetComponent<PlayerConfigComponent>();
			node.skills = config ? config.playerConfig : null;
			node.player = hit.GetComponent<Player>();
			node.position = hit.GetComponent<Position>();
			node.pause = hit.GetComponent<Pause>();
			if (node.hitting && node.events && node.skills != null && node.player && node.position && node.pause)
			{
				nodeList.Add(node);
				raised.Add(false);
			}
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			HitUserNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			if (raised[i])
			{
				node.events.tossBall = false;
				node.events.releaseBall = false;
				node.events.swingRacquet = false;
				raised[i] = false;
			}
			if (!node.hit.enabled || control == null || node.player.ball == null)
				continue;
			Reaction reaction = node.hit.GetComponent<Reaction>();
			if (node.events.startServe)
			{
				control.reset();
				if (reaction)
				{
					reaction.eventName = "tossBall";
					reaction.timeRemaining = userTossDelay;
					reaction.isReacting = true;
				}
			}
			else if (reaction && reaction.isReacting && reaction.eventName == "tossBall" && control.tossBall())
			{
				reaction.isReacting = false;
				node.events.tossBall = true;
				raised[i] = true;
			}
			if (node.events.tossBall)
			{
				node.events.releaseBall = true;
				raised[i] = true;
			}
			if (hittable(node))
			{
				control.ballIsHittable();
				if (control.isHit())
				{
					swing(node, control.swipeDirection());
					control.reset();
					raised[i] = true;
				}
			}
		}
	}

	private bool hittable(HitUserNode node)
	{
		Player player = node.player;
		Ball ball = player.ball.state;
		Point3d at = player.ball.position;
		if (!ball.inPlay || !ball.isActive)
			return false;
		if (HitAiSystem.isTossed(player, ball))
			return at.z >= serveHitHeight;
		Racquet racquet = node.hit.GetComponent<RacquetComponent>().racquet;
		return HitAiSystem.canPlay(player, ball, at) && HitSystem.inReach(node.position.point, at, racquet);
	}

	private void swing(HitUserNode node, Vector2 direction)
	{
		Player player = node.player;
		bool serve = HitAiSystem.isTossed(player, player.ball.state);
		node.hitting.dropShot = !serve && direction.y < 0 && Mathf.Abs(direction.y) > Mathf.Abs(direction.x);
		// The user looks at the far court from behind the own baseline, so the screen's axes are the
		// court's seen from the player's side.
		Vector2 court = new Vector2(-player.courtSide * direction.x, -player.courtSide * direction.y);
		if (hitSystem)
			hitSystem.setSwipe(player, court.normalized);
		node.events.swingRacquet = true;
	}
}
