using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the computer's side. Serving, it tosses the ball a moment after the serve starts and
/// swings as the ball falls back to the smash sweet spot. In a rally it swings at the first ball
/// coming its way that is within reach, once the ball may be played (a serve must bounce first,
/// and only once), aiming at a random point of the opponent's target box.
/// </summary>
[Serializable]
public class HitAiSystem : MonoBehaviour
{
	/// <summary>Seconds from the start of the serve to the toss.</summary>
	[NonSerialized]
	public const double tossDelay = 1;

	private MessageBus messageBus;
	private Engine engine;
	private HitSystem hitSystem;
	public List<HitAiNode> nodeList = new List<HitAiNode>();
	// Whether each node raised its toss or swing events in the last frame.
	private List<bool> raised = new List<bool>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		hitSystem = engine.systemParent.GetComponent<HitSystem>();
		foreach (HitAi hit in engine.entityParent.GetComponentsInChildren<HitAi>())
		{
			HitAiNode node = new HitAiNode();
			node.hit = hit;
			node.hitting = hit.GetComponent<Hitting>();
			node.events = hit.GetComponent<PlayerEvents>();
			PlayerConfigComponent config = hit.GetComponent<PlayerConfigComponent>();
			node.skills = config ? config.playerConfig : null;
			RacquetComponent racquet = hit.GetComponent<RacquetComponent>();
			node.racquet = racquet ? racquet.racquet : null;
			node.player = hit.GetComponent<Player>();
			node.position = hit.GetComponent<Position>();
			node.pause = hit.GetComponent<Pause>();
			node.entity = hit.gameObject;
			if (node.hitting && node.events && node.skills != null && node.racquet != null && node.player && node.position && node.pause)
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
			HitAiNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			if (raised[i])
			{
				node.events.releaseBall = false;
				node.events.swingRacquet = false;
				raised[i] = false;
			}
			if (!node.hit.enabled || node.player.ball == null)
				continue;
			if (node.events.startServe)
				scheduleToss(node);
			if (node.events.tossBall)
			{
				node.events.releaseBall = true;
				raised[i] = true;
			}
			if (shouldSwing(node))
			{
				node.hitting.dropShot = false;
				if (hitSystem)
					hitSystem.setSwipe(node.player, new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));
				node.events.swingRacquet = true;
				raised[i] = true;
			}
		}
	}

	private void scheduleToss(HitAiNode node)
	{
		Reaction reaction = node.entity.GetComponent<Reaction>();
		if (!reaction)
			return;
		reaction.eventName = "tossBall";
		reaction.timeRemaining = tossDelay;
		reaction.isReacting = true;
	}

	private bool shouldSwing(HitAiNode node)
	{
		Player player = node.player;
		Ball ball = player.ball.state;
		Point3d at = player.ball.position;
		if (!ball.inPlay || !ball.isActive)
			return false;
		if (HitAiSystem.isTossed(player, ball))
			return ball.velocity.z < 0 && at.z <= GameConfig.smashSweetSpot.z + 0.5;
		return HitAiSystem.canPlay(player, ball, at) && HitSystem.inReach(node.position.point, at, node.racquet);
	}

	/// <summary>
	/// True while the player's serve toss is in the air: the ball goes only up and down.
	/// </summary>
	public static bool isTossed(Player player, Ball ball)
	{
		return player.isServing && ball.bounces == 0 && ball.velocity.x == 0 && ball.velocity.y == 0;
	}

	/// <summary>
	/// True when the ball is on its way to the player, on the player's half, and may be played: not
	/// after a second bounce, and not a serve before its bounce.
	/// </summary>
	public static bool canPlay(Player player, Ball ball, Point3d at)
	{
		if (at.y * player.courtSide <= 0 || ball.velocity.y * player.courtSide <= 0)
			return false;
		if (ball.bounces > 1)
			return false;
		return !(player.opponent != null && player.opponent.state.isServing && ball.bounces == 0);
	}
}
