using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the match from point to point. Once begun it starts each point: the roles are reset, the
/// server is told to prepare and start the serve and the receiver to prepare to receive, from the
/// service side the score gives. It takes the outcomes UpdatePlaySystem raises on MatchEvents: a
/// fault (or a serve not swung at) brings the second serve, or the point to the receiver after a
/// second one; a let replays the serve; a point won is scored by ScoreRules, with the scorecard
/// statistics (first serves, aces, winners, points on serve, break points, fastest serve), and
/// told on the Messenger (aceHit, winnerHit, scoreChanged). The last point ends the match: the
/// players' matchWon and matchLost are raised and the matchOver callback is called with whether the
/// user won.
/// </summary>
[Serializable]
public class MatchSystem : MonoBehaviour
{
	/// <summary>Seconds from a point's outcome to the next serve, after a fault or let, and after a game.</summary>
	[NonSerialized]
	public const double pointDelay = 1;
	[NonSerialized]
	public const double serveDelay = 0.5;
	[NonSerialized]
	public const double gameDelay = 3;
	[NonSerialized]
	public const double milesPerHourPerFootPerSecond = 3600.0 / 5280.0;

	private MessageBus messageBus;
	private Messenger messenger;
	private Engine engine;
	private Action<bool, bool> matchOver;
	public MatchNode node;

	public bool playing;
	public bool finished;
	private double countdown = -1;
	private bool raised;
	private bool returned;
	private bool serveCounted;
	private bool breakPoint;

	/// <summary>
	/// matchOver is called with (won, forfeited) when the last point is played.
	/// </summary>
	public virtual void init(MessageBus messageBus, Messenger messenger, Engine engine, Action<bool, bool> matchOver)
	{
		this.messageBus = messageBus;
		this.messenger = messenger;
		this.engine = engine;
		this.matchOver = matchOver;
	}

	public virtual void Start()
	{
		Match match = engine.entityParent.GetComponentInChildren<Match>();
		if (!match)
			return;
		PointState point = match.GetComponent<PointState>();
		Participants participants = match.GetComponent<Participants>();
		MatchEvents events = match.GetComponent<MatchEvents>();
		MatchConfigComponent config = match.GetComponent<MatchConfigComponent>();
		Pause pause = match.GetComponent<Pause>();
		Audio audio = match.GetComponent<Audio>();
		GameState state = match.GetComponent<GameState>();
		if (point && participants && events && config && pause && audio && state)
			node = new MatchNode(match, point, participants, events, audio, config.matchConfig, pause, state);
	}

	/// <summary>
	/// Starts play: the first serve (or, for a restored match, the next) comes on the next frame.
	/// </summary>
	public virtual void begin()
	{
		playing = true;
		finished = false;
		countdown = 0;
	}

	/// <summary>
	/// Stops play for good, as when the match is forfeited.
	/// </summary>
	public virtual void end()
	{
		finished = true;
		if (node != null)
			node.participants.ball.state.inPlay = false;
	}

	public virtual void Update()
	{
		if (node == null || !playing || finished || node.pause.paused)
			return;
		Participants participants = node.participants;
		if (raised)
		{
			lowerServeEvents(participants);
			raised = false;
		}
		watchShots(participants);

		MatchEvents events = node.events;
		if (events.serveOut || events.serveNoSwing)
			fault();
		else if (events.serveNetCord)
			countdown = serveDelay;
		else if (events.pointWonServer)
			pointTo(participants.server);
		else if (events.pointWonReceiver)
			pointTo(participants.receiver);

		if (countdown >= 0 && !finished)
		{
			countdown -= Time.deltaTime;
			if (countdown <= 0)
			{
				countdown = -1;
				startPoint();
			}
		}
	}

	private void watchShots(Participants participants)
	{
		PlayerEntityWrapper server = participants.server;
		if (server.state.hitBall && server.state.isServing && !serveCounted)
		{
			serveCounted = true;
			if (!server.state.secondServe)
				server.scoreConfig.serve1Total++;
			Vector3d v = participants.ball.state.velocity;
			double speed = Math.Sqrt(v.lengthSquared) * milesPerHourPerFootPerSecond;
			if (server.score.fastestServe < speed)
				server.score.fastestServe = speed;
		}
		if (participants.receiver.state.hitBall)
			returned = true;
	}

	private void fault()
	{
		PlayerEntityWrapper server = node.participants.server;
		if (!server.state.secondServe)
		{
			server.state.secondServe = true;
			countdown = serveDelay;
		}
		else
			pointTo(node.participants.receiver);
	}

	private void pointTo(PlayerEntityWrapper winner)
	{
		Participants participants = node.participants;
		PlayerEntityWrapper server = participants.server;
		PlayerEntityWrapper receiver = participants.receiver;
		PlayerEntityWrapper loser = ScoreRules.other(participants, winner);
		bool doubleFault = winner == receiver && server.state.secondServe && !serveIn();

		if (!server.state.secondServe)
			server.scoreConfig.serve1In++;
		if (winner == server)
			server.scoreConfig.serveWon++;
		else
			server.scoreConfig.serveLost++;
		if (breakPoint && winner == receiver)
			server.scoreConfig.breakpointsLost++;

		if (winner == server && serveCounted && !returned)
		{
			server.scoreConfig.aces++;
			messenger.aceHit.dispatch(server.config, receiver.config);
		}
		else if (node.point.winner && !doubleFault)
		{
			winner.scoreConfig.winners++;
			messenger.winnerHit.dispatch(winner.config, loser.config);
		}

		server.state.secondServe = false;
		int result = ScoreRules.awardPoint(participants, node.config, winner);
		messenger.scoreChanged.dispatch();
		if (result == ScoreRules.match)
			finish(winner, loser);
		else
			countdown = result == ScoreRules.point ? pointDelay : gameDelay;
	}

	// A point decided by the rally (not by the serve's own fault) had its serve in.
	private bool serveIn()
	{
		return node.events.pointWonServer || node.events.pointWonReceiver;
	}

	/// <summary>
	/// Lowers the serve events raised when a point starts, a frame after.
	/// </summary>
	public static void lowerServeEvents(Participants participants)
	{
		foreach (PlayerEntityWrapper player in new PlayerEntityWrapper[] { participants.server, participants.receiver })
		{
			player.events.startServe = false;
			player.events.prepareServe = false;
			player.events.prepareReceiveServe = false;
		}
	}

	/// <summary>
	/// Sets a point up afresh: the point state, the ball, the turn to hit and both players, who
	/// serve and receive from the given service side.
	/// </summary>
	public static void resetPoint(Participants participants, PointState point, int side)
	{
		point.bounce = false;
		point.bounceCount = 0;
		point.hitNet = false;
		point.hitNetAndOver = false;
		point.serveHitNetAndOver = false;
		point.outOfBounds = false;
		point.playerSwungAtBall = false;
		point.winner = false;
		point.pointCompleteState = 0;
		point.pointCompleteCountdown = 0;
		point.pointCompleteAnimated = false;

		participants.toHit = participants.server;
		participants.lastHitBy = participants.receiver;
		Ball ball = participants.ball.state;
		ball.bounces = 0;
		ball.inPlay = false;
		ball.isActive = false;
		ball.velocity.reset(0, 0, 0);

		foreach (PlayerEntityWrapper player in new PlayerEntityWrapper[] { participants.server, participants.receiver })
		{
			player.state.serviceSide = side;
			player.state.hitBall = false;
			player.state.approachingNet = false;
			Running running = player.entity.GetComponent<Running>();
			if (running)
				running.isRunning = false;
			Reaction reaction = player.entity.GetComponent<Reaction>();
			if (reaction)
				reaction.isReacting = false;
		}
	}

	private void startPoint()
	{
		Participants participants = node.participants;
		resetPoint(participants, node.point, ScoreRules.serviceSide(participants));
		participants.server.state.isServing = true;
		participants.receiver.state.isServing = false;
		participants.receiver.state.secondServe = false;

		participants.server.events.prepareServe = true;
		participants.server.events.startServe = true;
		participants.receiver.events.prepareReceiveServe = true;
		raised = true;

		returned = false;
		serveCounted = false;
		if (!participants.server.state.secondServe)
		{
			breakPoint = ScoreRules.isBreakPoint(participants, node.config);
			if (breakPoint)
				participants.server.scoreConfig.breakpointsExposed++;
		}
	}

	private void finish(PlayerEntityWrapper winner, PlayerEntityWrapper loser)
	{
		end();
		winner.events.matchWon = true;
		loser.events.matchLost = true;
		if (matchOver != null)
			matchOver(winner.config != null && winner.config.userControlled, false);
	}
}
