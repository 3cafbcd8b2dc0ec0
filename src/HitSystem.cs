using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the shots. When a player's swingRacquet event is raised (by the AI's or the user's hit
/// system, which pick the direction with setSwipe), the stroke's power, accuracy and target are
/// worked out and the ball is sent on a flight that lands on the target, clearing the net unless
/// the accuracy roll sends it into the net. The hitter's hitBall is set for that frame, and the
/// event named eventAfterHitBall (or eventAfterMissBall on a miss) is raised for one frame.
/// The steps are virtual so the tutorial can script them.
/// </summary>
[Serializable]
public class HitSystem : MonoBehaviour
{
	/// <summary>
	/// An accuracy roll at or below this sends a shot into the net; a second serve only on 0. With an
	/// accuracy weight w that happens to a share netChance^w of the shots: 25% at 2, 6% at 4.
	/// </summary>
	[NonSerialized]
	public const double netChance = 0.5;
	/// <summary>How far above the net a good shot passes, in feet.</summary>
	[NonSerialized]
	public const double netClearance = 1;
	/// <summary>The height at which a shot into the net meets it.</summary>
	[NonSerialized]
	public const double intoNetHeight = 1.5;
	/// <summary>A ball this close to a sweet spot is in reach whatever the racquet's maximum reach.</summary>
	[NonSerialized]
	public const double minimumReach = 1.5;
	/// <summary>A flaming (perfect) shot is this much faster.</summary>
	[NonSerialized]
	public const double flamingFactor = 1.25;
	/// <summary>A drop shot is this much slower, lands this far from the net and keeps low.</summary>
	[NonSerialized]
	public const double dropShotFactor = 0.5;
	[NonSerialized]
	public const double dropShotDepth = 12;
	[NonSerialized]
	public const double dropShotBackSpin = 0.5;
	/// <summary>The slowest shot, in feet per second, whatever the player's skills.</summary>
	[NonSerialized]
	public const double minimumSpeed = 20;

	protected MessageBus messageBus;
	protected Engine engine;
	protected string eventAfterHitBall;
	protected string eventAfterMissBall;
	protected PointState point;
	public List<StateTransitionNode> nodeList = new List<StateTransitionNode>();
	private List<string> raised = new List<string>();
	private Dictionary<Player, Vector2> swipes = new Dictionary<Player, Vector2>();

	/// <summary>The shot being played: fast and flaming, perfectly placed, its speed, its accuracy weight.</summary>
	public bool flaming;
	public bool perfect;
	public double maxSpeed;
	public int hitAccuracy;
	/// <summary>The direction of the shot being played, in court x and y; zero aims at the middle.</summary>
	protected Vector2 swipe;

	/// <summary>The scripted hit being played, and the next one; none outside the tutorial.</summary>
	public virtual TutorialHitInfo currentHitInfo
	{
		get { return null; }
	}

	public virtual TutorialHitInfo nextHitInfo
	{
		get { return null; }
	}

	public virtual void init(string eventAfterHitBall, string eventAfterMissBall, MessageBus messageBus, Engine engine)
	{
		this.eventAfterHitBall = eventAfterHitBall;
		this.eventAfterMissBall = eventAfterMissBall;
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		point = engine.entityParent.GetComponentInChildren<PointState>();
		foreach (Player p in engine.entityParent.GetComponentsInChildren<Player>())
		{
			PlayerEvents events = p.GetComponent<PlayerEvents>();
			PlayerConfigComponent skills = p.GetComponent<PlayerConfigComponent>();
			RacquetComponent racquet = p.GetComponent<RacquetComponent>();
			Position position = p.GetComponent<Position>();
			PlayerAnimation animation = p.GetComponent<PlayerAnimation>();
			Pause pause = p.GetComponent<Pause>();
			Hitting hitting = p.GetComponent<Hitting>();
			Audio audio = p.GetComponent<Audio>();
			if (events && skills && skills.playerConfig != null && racquet && racquet.racquet != null && position && animation && pause && hitting && audio)
			{
				nodeList.Add(new StateTransitionNode(events, p, skills.playerConfig, racquet.racquet, position, animation, pause, hitting, audio));
				raised.Add(null);
			}
		}
	}

	/// <summary>
	/// Sets the direction, in court x and y, of the player's next swing.
	/// </summary>
	public virtual void setSwipe(Player player, Vector2 direction)
	{
		swipes[player] = direction;
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			StateTransitionNode node = nodeList[i];
			if (node.pause.paused)
				continue;
			node.player.hitBall = false;
			if (raised[i] != null)
			{
				node.events.setEventStatus(raised[i], false);
				raised[i] = null;
			}
			if (!node.events.swingRacquet || node.player.ball == null || !node.player.ball.state.isActive)
				continue;
			if (!swipes.TryGetValue(node.player, out swipe))
				swipe = Vector2.zero;
			swipes.Remove(node.player);
			string after = hitBall(node) ? eventAfterHitBall : eventAfterMissBall;
			if (!string.IsNullOrEmpty(after))
			{
				node.events.setEventStatus(after, true);
				raised[i] = after;
			}
		}
	}

	/// <summary>
	/// Plays the swing; false when it misses the ball.
	/// </summary>
	protected virtual bool hitBall(StateTransitionNode node)
	{
		Player player = node.player;
		if (point != null)
			point.playerSwungAtBall = true;
		flaming = false;
		perfect = false;
		calculateAccuracy(node.skills, node.racquet, node.hitting);
		if (!calculateMaxPower(node.skills, node.racquet, node.hitting, player))
			return false;
		calculateHitTarget(player, node.hitting);
		bool intoNet = getWeightedRandom(hitAccuracy) <= (player.isServing && player.secondServe ? 0 : netChance);
		launch(player.ball, node.hitting, maxSpeed, intoNet);
		player.hitBall = true;
		if (point != null)
			point.bounceCount = 0;
		return true;
	}

	/// <summary>
	/// A roll from 0 (worst) to 1 (best), drawn toward 1 by the weight.
	/// </summary>
	protected virtual double getWeightedRandom(int weight)
	{
		return WeightedRandom.Get(weight);
	}

	protected virtual void calculateAccuracy(PlayerConfig skills, Racquet racquet, Hitting hitting)
	{
		hitAccuracy = Mathf.RoundToInt((float)(skills.accuracy * racquet.accuracyFactor));
	}

	/// <summary>
	/// Picks the stroke (serve, smash, forehand or backhand) and its speed; a ball out of reach is a
	/// miss. A ball met within the racquet's optimal reach of a sweet spot is a perfect, flaming
	/// shot; a drop shot is slower.
	/// </summary>
	protected virtual bool calculateMaxPower(PlayerConfig skills, Racquet racquet, Hitting hitting, Player player)
	{
		Point3d ball = player.ball.position;
		Point3d me = player.GetComponent<Position>().point;
		double speed;
		double distance;
		if (player.isServing)
		{
			speed = skills.serveSpeed;
			distance = Math.Abs(ball.z - GameConfig.smashSweetSpot.z);
		}
		else
		{
			distance = reachDistance(me, ball);
			if (distance > Math.Max(racquet.maximumReach, minimumReach))
				return false;
			if (smashDistance(me, ball) <= distance)
				speed = skills.smashSpeed;
			else if ((ball.x * player.courtSide > me.x * player.courtSide) != player.leftHanded)
				speed = skills.backhandSpeed;
			else
				speed = skills.forehandSpeed;
		}
		perfect = distance <= racquet.optimalReach;
		flaming = perfect && !hitting.dropShot;
		maxSpeed = speed * (racquet.powerFactor > 0 ? racquet.powerFactor : 1);
		if (flaming)
			maxSpeed *= flamingFactor;
		if (hitting.dropShot && !player.isServing)
			maxSpeed *= dropShotFactor;
		return true;
	}

	/// <summary>
	/// Aims at a point of the target box (the perfect box for a perfect shot) in the swipe's
	/// direction; a drop shot lands short, near the net.
	/// </summary>
	protected virtual void calculateHitTarget(Player player, Hitting hitting)
	{
		if (perfect)
			SetPerfectHitTarget.setPerfectHitTarget(player, hitAccuracy, swipe, hitting);
		else
			SetHitTarget.setHitTarget(player, hitAccuracy, swipe, hitting);
		if (hitting.dropShot && !player.isServing)
			hitting.target.y = -player.courtSide * dropShotDepth;
	}

	/// <summary>
	/// Sends the ball toward the target at the given ground speed, slowed down where needed so it
	/// passes netClearance above the net and lands on the target; a shot into the net is aimed to
	/// meet the net at intoNetHeight.
	/// </summary>
	protected virtual void launch(BallEntityWrapper ball, Hitting hitting, double speed, bool intoNet)
	{
		Point3d from = ball.position;
		Point3d to = hitting.target;
		double g = GameConfig.gravity;
		double dx = to.x - from.x;
		double dy = to.y - from.y;
		double distance = Math.Max(1, Math.Sqrt(dx * dx + dy * dy));
		double time = distance / Math.Max(speed, minimumSpeed);
		double vz;
		if (from.y * to.y < 0)
		{
			// part is the share of the flight before the net; the height there is
			// z0 (1 - part) + g/2 part (1 - part) t^2 for a ball that lands on the target at t.
			double part = Math.Abs(from.y) / Math.Abs(from.y - to.y);
			double height = intoNet ? intoNetHeight : BallPhysicsSystem.netHeight + netClearance;
			double needed = (height - from.z * (1 - part)) / (0.5 * g * part * (1 - part));
			if (intoNet && needed <= 0)
			{
				// From this high the ball dips into the net on a straight line down.
				double netTime = time * part;
				ball.state.velocity.reset(dx / time, dy / time, (intoNetHeight - from.z + 0.5 * g * netTime * netTime) / netTime);
				fly(ball, hitting);
				return;
			}
			if (intoNet || time * time < needed)
				time = Math.Sqrt(needed);
		}
		vz = (0.5 * g * time * time - from.z) / time;
		ball.state.velocity.reset(dx / time, dy / time, vz);
		fly(ball, hitting);
	}

	private void fly(BallEntityWrapper ball, Hitting hitting)
	{
		ball.state.backSpin = hitting.dropShot ? dropShotBackSpin : 1;
		ball.state.bounces = 0;
		ball.state.isActive = true;
	}

	/// <summary>
	/// How far the ball is from the nearest sweet spot (forehand, backhand or smash, on either side)
	/// of a player standing at the point.
	/// </summary>
	public static double reachDistance(Point3d player, Point3d ball)
	{
		double ground = Math.Min(sweetSpotDistance(player, ball, GameConfig.forehandSweetSpot), sweetSpotDistance(player, ball, GameConfig.backhandSweetSpot));
		return Math.Min(ground, smashDistance(player, ball));
	}

	private static double smashDistance(Point3d player, Point3d ball)
	{
		return Math.Min(sweetSpotDistance(player, ball, GameConfig.smashSweetSpot), sweetSpotDistance(player, ball, -GameConfig.smashSweetSpot));
	}

	private static double sweetSpotDistance(Point3d player, Point3d ball, Vector3 sweetSpot)
	{
		double dx = ball.x - (player.x + sweetSpot.x);
		double dy = ball.y - player.y;
		double dz = ball.z - Math.Abs(sweetSpot.z);
		return Math.Sqrt(dx * dx + dy * dy + dz * dz);
	}

	/// <summary>
	/// True when a ball at that point is within the racquet's reach of the player.
	/// </summary>
	public static bool inReach(Point3d player, Point3d ball, Racquet racquet)
	{
		return reachDistance(player, ball) <= Math.Max(racquet.maximumReach, minimumReach);
	}
}
