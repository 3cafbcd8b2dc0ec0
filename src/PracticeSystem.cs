using System;
using UnityEngine;

/// <summary>
/// Runs a practice drill attempt by attempt; the drill systems (timing, placement, service) derive
/// from it and judge the player's shots. An attempt starts with a ball from the ball machine, or
/// with a serve by the participants' server from the side the attempt's delivery or target calls
/// for. It is judged where the player's shot first lands (landed), or ends without score when the
/// point is over first. In a rally drill a good shot scores and the rally goes on; the attempt is
/// the whole rally. After each attempt the score is told on the messenger (scoreChanged); once
/// the drill is passed or out of attempts, play stops and drillOver is called with (passed, false).
/// </summary>
[Serializable]
public class PracticeSystem : MonoBehaviour
{
	/// <summary>Seconds from the end of an attempt to the next, and from its start to the machine's ball.</summary>
	[NonSerialized]
	public const double attemptDelay = 1.5;
	[NonSerialized]
	public const double feedDelay = 1;

	protected MessageBus messageBus;
	protected Messenger messenger;
	protected Engine engine;
	private Action<bool, bool> drillOver;

	protected GameObject matchEntity;
	protected PracticeComponent practice;
	protected Participants participants;
	protected PointState point;
	protected MatchEvents events;
	protected Pause pause;
	protected PlacementTargetComponent target;
	private HitSystem hitSystem;

	public bool playing;
	public bool finished;
	private double countdown = -1;
	private bool attemptOpen;
	private bool raised;
	private bool wasHit;
	/// <summary>The player's shot waiting to land, and how it was struck.</summary>
	protected bool shotInFlight;
	protected bool perfect;
	protected bool flaming;
	protected bool serve;

	/// <summary>
	/// drillOver is called with (passed, forfeited) when the drill ends.
	/// </summary>
	public virtual void init(MessageBus messageBus, Messenger messenger, Engine engine, Action<bool, bool> drillOver)
	{
		this.messageBus = messageBus;
		this.messenger = messenger;
		this.engine = engine;
		this.drillOver = drillOver;
	}

	public virtual void Start()
	{
		Match match = engine.entityParent.GetComponentInChildren<Match>();
		if (!match)
			return;
		matchEntity = match.gameObject;
		practice = match.GetComponent<PracticeComponent>();
		participants = match.GetComponent<Participants>();
		point = match.GetComponent<PointState>();
		events = match.GetComponent<MatchEvents>();
		pause = match.GetComponent<Pause>();
		target = match.GetComponent<PlacementTargetComponent>();
		hitSystem = engine.systemParent.GetComponent<HitSystem>();
		gatherNode();
	}

	/// <summary>
	/// Makes the drill system's node from the match entity's components.
	/// </summary>
	protected virtual void gatherNode()
	{
	}

	/// <summary>
	/// Starts play: the first attempt starts on the next frame.
	/// </summary>
	public virtual void begin()
	{
		playing = true;
		finished = false;
		countdown = 0;
	}

	/// <summary>
	/// Stops play for good, as when the drill is over or forfeited.
	/// </summary>
	public virtual void end()
	{
		finished = true;
		if (participants)
			participants.ball.state.inPlay = false;
	}

	public virtual void Update()
	{
		if (!playing || finished || !practice || !participants || pause.paused)
			return;
		if (raised)
		{
			MatchSystem.lowerServeEvents(participants);
			raised = false;
		}
		if (attemptOpen)
			watch();
		if (countdown >= 0 && !finished)
		{
			countdown -= Time.deltaTime;
			if (countdown <= 0)
			{
				countdown = -1;
				startAttempt();
			}
		}
	}

	private void watch()
	{
		Player user = participants.player1.state;
		if (user.hitBall && !wasHit)
		{
			shotInFlight = true;
			perfect = hitSystem && hitSystem.perfect;
			flaming = hitSystem && hitSystem.flaming;
			serve = user.isServing;
		}
		wasHit = user.hitBall;
		// The shot is judged where it first bounces, or where the other side meets it first.
		Point3d at = null;
		if (shotInFlight && participants.ball.state.bounces >= 1)
			at = point.bounceLocation;
		else if (shotInFlight && participants.player2.state.hitBall)
			at = participants.ball.position;
		if (at != null)
		{
			shotInFlight = false;
			if (serve && point.serveHitNetAndOver)
			{
				// A let: the serve is played again.
				closeAttempt();
				countdown = attemptDelay;
				return;
			}
			bool good = landed(at.x, at.y * -user.courtSide);
			if (!practice.rally)
			{
				practice.attempts++;
				if (good)
					practice.score++;
				closeAttempt();
				attemptOver();
			}
			else if (good && !serve)
			{
				practice.score++;
				messenger.scoreChanged.dispatch();
				if (practice.passed)
				{
					closeAttempt();
					finish();
				}
			}
		}
		if (attemptOpen && (events.serveOut || events.serveNetCord || events.serveNoSwing || events.pointWonServer || events.pointWonReceiver))
		{
			practice.attempts++;
			closeAttempt();
			attemptOver();
		}
	}

	/// <summary>
	/// Judges the player's shot where it first landed: x across the court as the player sees it,
	/// depth beyond the net (negative on the player's own half). True when it scores.
	/// </summary>
	protected virtual bool landed(double x, double depth)
	{
		return inCourt(x, depth);
	}

	/// <summary>
	/// True for a ball landing in the far half of the court.
	/// </summary>
	protected static bool inCourt(double x, double depth)
	{
		return depth > 0 && depth <= GameSize.ballCourtLengthHalf && Math.Abs(x) <= GameSize.ballCourtWidthHalf;
	}

	/// <summary>
	/// The target of the attempt being played, or null.
	/// </summary>
	protected virtual PlacementTarget currentTarget
	{
		get { return target ? target.targetFor(practice.attempts) : null; }
	}

	private void closeAttempt()
	{
		attemptOpen = false;
		shotInFlight = false;
		participants.ball.state.inPlay = false;
	}

	private void attemptOver()
	{
		messenger.scoreChanged.dispatch();
		if (practice.finished)
			finish();
		else
			countdown = attemptDelay;
	}

	/// <summary>
	/// Ends the drill. Its result goes on the players' Score records, which the finish screens and
	/// the score handler read: the player's points are the good shots, the other side's the
	/// attempts missed (in a rally drill, the rallies lost), and the match goes to the player when
	/// the drill is passed.
	/// </summary>
	private void finish()
	{
		end();
		participants.player1.score.points = practice.score;
		participants.player2.score.points = practice.rally ? practice.attempts : practice.attempts - practice.score;
		participants.player1.score.won = practice.passed;
		participants.player2.score.won = !practice.passed;
		participants.player1.events.matchWon = practice.passed;
		participants.player1.events.matchLost = !practice.passed;
		if (drillOver != null)
			drillOver(practice.passed, false);
	}

	/// <summary>
	/// Sets the point up afresh, then has the ball machine load a ball or the server serve.
	/// </summary>
	private void startAttempt()
	{
		if (practice.rally)
			practice.score = 0;
		PlayerEntityWrapper server = participants.server;
		PlayerEntityWrapper receiver = participants.receiver;
		BallMachine machine = server.entity.GetComponent<BallMachine>();
		MatchSystem.resetPoint(participants, point, serviceSide(server, machine));
		server.state.secondServe = false;
		receiver.state.secondServe = false;
		receiver.state.isServing = false;
		if (machine && !server.entity.GetComponent<HitAi>())
		{
			// The machine feeds the player, who waits on the middle of the baseline.
			server.state.isServing = false;
			receiver.entity.GetComponent<Position>().point.reset(0, receiver.state.courtSide * GameConfig.serveStand.y, 0);
			PlayerAnimation animation = receiver.entity.GetComponent<PlayerAnimation>();
			if (animation)
				animation.label = "wait";
			machine.load(feedDelay);
		}
		else
		{
			server.state.isServing = true;
			server.events.prepareServe = true;
			server.events.startServe = true;
			receiver.events.prepareReceiveServe = true;
			raised = true;
		}
		attemptOpen = true;
		shotInFlight = false;
		wasHit = false;
	}

	/// <summary>
	/// The service side that sends a serve to the box of the attempt: the one of the server's next
	/// delivery, or of the attempt's target; from the deuce court (1) without either.
	/// </summary>
	private int serviceSide(PlayerEntityWrapper server, BallMachine machine)
	{
		double x = 0;
		Delivery delivery = machine ? machine.peek() : null;
		PlacementTarget aim = currentTarget;
		if (delivery != null)
			x = delivery.x;
		else if (aim != null && server == participants.player1)
			x = aim.centreX;
		if (x == 0)
			return 1;
		// The serve crosses to the other side of the centre line from where the server stands.
		return -Math.Sign(x) * server.state.courtSide;
	}
}
