using System;
using UnityEngine;

/// <summary>
/// A full match against the computer. initialise takes the MatchConfig; loadCourt builds the court
/// and announces it on the Messenger's courtLoaded; loadEngine makes the entities (the match, the
/// user's player on the near half, courtSide -1, the opponent on the far half, the ball and the
/// displays) and the systems that play the match, in the order they must run each frame; start (or
/// restart, for a restored match) begins play. The last point, or a forfeit, finishes the match:
/// the Messenger's matchFinished is sent and the mode's finish system takes over
/// (FinishBaseSystem.finishMatch). The MessageBus's pause and resume stop and restart every entity.
/// </summary>
[Serializable]
public class Tennis : TennisGame
{
	/// <summary>How far beside the court (x) and behind the baseline (y) players may run, in feet.</summary>
	[NonSerialized]
	public const double runOutsideX = 10;
	[NonSerialized]
	public const double runBehindY = 16;

	public MatchConfig matchConfig;
	public Engine engine;
	public MessageBus messageBus;
	public Messenger messenger;
	public UserControl control;
	public CourtBackgroundCreator courtBackground;
	public GameObject matchEntity;
	public Participants participants;
	public MatchSystem matchSystem;
	public AudioSystem audioSystem;
	public bool paused;
	public bool finished;
	protected int matchStartTime;

	public Tennis()
	{
		messageBus = new MessageBus();
		messenger = new Messenger();
	}

	public virtual void initialise(MatchConfig match)
	{
		matchConfig = match;
		messageBus.pause.add(new Action(pauseEntities));
		messageBus.resume.add(new Action(resumeEntities));
		messenger.replay.add(new Action(replay));
		messenger.changedVolume.add(new Action<double>(changedVolume));
		// The pause screen asks whether to give the match up.
		ForfeitDialogue dialogue = match.forfeitDialogue;
		if (dialogue)
		{
			if (dialogue.forfeitButton)
				dialogue.forfeitButton.OnClick += new Action(forfeit);
			if (dialogue.cancelButton)
				dialogue.cancelButton.OnClick += new Action(resume);
		}
	}

	public virtual void loadCourt()
	{
		courtBackground = CourtBackgroundCreator.create(matchConfig.venue);
		messenger.courtLoaded.dispatch(courtBackground);
	}

	public virtual void loadEngine()
	{
		engine = new Engine();
		createEntities();
		createSystems();
	}

	protected virtual void createEntities()
	{
		GameObject ball = engine.addEntity("Ball");
		ball.AddComponent<Ball>();
		ball.AddComponent<Position>();
		ball.AddComponent<PositionInFive>();
		ball.AddComponent<STDisplay>().visible = false;
		ball.AddComponent<Pause>();
		ball.AddComponent<Audio>();
		BallEntityWrapper ballWrapper = new BallEntityWrapper(ball);

		PlayerEntityWrapper player1 = createPlayer("Player1", matchConfig.player, matchConfig.playerRacquet, -1, true, ballWrapper);
		PlayerEntityWrapper player2 = createPlayer("Player2", matchConfig.opponent, matchConfig.opponentRacquet, 1, false, ballWrapper);
		player1.state.opponent = player2;
		player2.state.opponent = player1;

		matchEntity = engine.addEntity("Match");
		matchEntity.AddComponent<Match>();
		matchEntity.AddComponent<PointState>();
		participants = matchEntity.AddComponent<Participants>();
		matchEntity.AddComponent<MatchEvents>();
		matchEntity.AddComponent<MatchConfigComponent>().matchConfig = matchConfig;
		matchEntity.AddComponent<Pause>();
		matchEntity.AddComponent<Audio>();
		matchEntity.AddComponent<GameState>();
		participants.player1 = player1;
		participants.player2 = player2;
		participants.ball = ballWrapper;
		// The user serves first.
		participants.server = player1;
		participants.receiver = player2;
		participants.toHit = player1;
		participants.lastHitBy = player2;

		GameObject court = engine.addEntity("Court");
		court.AddComponent<CourtBackground>();
		court.AddComponent<CourtQuadHeartbeat>();
		court.AddComponent<STDisplay>();
		GameObject blur = engine.addEntity("CourtBlur");
		blur.AddComponent<CourtBlur>();
		blur.AddComponent<STDisplay>().visible = false;

		engine.addEntity("Scoreboard").AddComponent<Scoreboard>().gameObject.AddComponent<STDisplay>();
		GameObject scorecard = engine.addEntity("Scorecard");
		scorecard.AddComponent<Scorecard>();
		scorecard.AddComponent<STDisplay>().visible = false;

		GameObject overlay = engine.addEntity("OverlayText");
		overlay.AddComponent<OverlayText>();
		overlay.AddComponent<STDisplay>().visible = false;
		overlay.AddComponent<Pause>();
		overlay.AddComponent<Audio>();

		GameObject bounce = engine.addEntity("BounceDisplay");
		bounce.AddComponent<BounceDisplay>();
		bounce.AddComponent<STDisplay>().visible = false;
		bounce.AddComponent<Position>();
		bounce.AddComponent<Pause>();

		GameObject flame = engine.addEntity("FlameTrail");
		flame.AddComponent<FlameTrail>();
		flame.AddComponent<STDisplay>().visible = false;
		flame.AddComponent<Position>();
		flame.AddComponent<Pause>();

		GameObject pauseButton = engine.addEntity("PauseButton");
		pauseButton.AddComponent<PauseButtonHeartbeat>();
		pauseButton.AddComponent<STDisplay>();
		pauseButton.AddComponent<tk2dUIItem>().OnClick += new Action(handleBackButton);
	}

	protected virtual PlayerEntityWrapper createPlayer(string name, PlayerConfig config, Racquet racquet, int courtSide, bool user, BallEntityWrapper ball)
	{
		GameObject entity = engine.addEntity(name);
		Player player = entity.AddComponent<Player>();
		player.courtSide = courtSide;
		player.leftHanded = config.leftHanded;
		player.ball = ball;
		double width = GameSize.courtWidthHalf + runOutsideX;
		double length = GameSize.courtLengthHalf + runBehindY;
		// The player's half, from a foot behind the net to the back of the run-off.
		player.bounds = courtSide < 0
			? new Rect((float)-width, (float)-length, (float)(2 * width), (float)(length - 1))
			: new Rect((float)-width, 1f, (float)(2 * width), (float)(length - 1));
		entity.AddComponent<PlayerEvents>();
		entity.AddComponent<PlayerConfigComponent>().playerConfig = config;
		entity.AddComponent<RacquetComponent>().racquet = racquet != null ? racquet : new Racquet();
		entity.AddComponent<Position>().point.reset(0, courtSide * AIConfig.baselinePositionY, 0);
		entity.AddComponent<PlayerAnimation>();
		entity.AddComponent<Pause>();
		entity.AddComponent<Hitting>();
		entity.AddComponent<Audio>();
		entity.AddComponent<Running>();
		entity.AddComponent<Reaction>();
		entity.AddComponent<STDisplay>();
		if (user)
			entity.AddComponent<HitUser>();
		else
			entity.AddComponent<HitAi>();
		entity.AddComponent<SetRunTargetHittingSystem>();
		entity.AddComponent<SetRunTargetWaitingSystem>();
		PlayerEntityWrapper wrapper = new PlayerEntityWrapper(entity);
		wrapper.score = new Score();
		return wrapper;
	}

	/// <summary>
	/// Adds the systems in the order they run each frame: input, delayed reactions, the decisions
	/// to toss and swing, state changes, the shots, the ball's flight, the rules, the match's
	/// course, then movement and displays.
	/// </summary>
	protected virtual void createSystems()
	{
		control = createControl();
		engine.addSystem<ReactionSystem>().init(messageBus, engine);
		engine.addSystem<HitAiSystem>().init(messageBus, engine);
		engine.addSystem<HitUserSystem>().init(messageBus, engine, control);
		engine.addSystem<StateTransitionSystem>().init(engine);
		createHitSystem();
		engine.addSystem<BallPhysicsSystem>().init(messageBus, engine);
		engine.addSystem<PositionInFiveSystem>().init(messageBus, engine);
		engine.addSystem<UpdatePlaySystem>().init(messageBus, engine);
		matchSystem = engine.addSystem<MatchSystem>();
		matchSystem.init(messageBus, messenger, engine, new Action<bool, bool>(finishMatch));
		engine.addSystem<RunningSystem>().init(messageBus, engine);
		engine.addSystem<PlayerAnimationSystem>().init(messageBus, engine);
		audioSystem = engine.addSystem<AudioSystem>();
		audioSystem.init(messageBus, engine);
		engine.addSystem<ScoreboardSystem>().init(messageBus, engine);
		engine.addSystem<ScorecardSystem>().init(messageBus, engine);
		engine.addSystem<OverlayTextSystem>().init(messageBus, engine);
		engine.addSystem<BounceDisplaySystem>().init(messageBus, engine);
		engine.addSystem<FlameTrailSystem>().init(messageBus, engine);
		engine.addSystem<CourtBlurSystem>().init(messageBus, engine);
		engine.addSystem<HeartbeatSystem<CourtQuadHeartbeat>>().init(messageBus, engine);
		engine.addSystem<HeartbeatSystem<PauseButtonHeartbeat>>().init(messageBus, engine);
		engine.addSystem<RenderSystem>().init(messageBus, engine);
	}

	/// <summary>
	/// The user's input, read before the systems that use it.
	/// </summary>
	protected virtual UserControl createControl()
	{
		return engine.addSystem<UserTouchControl>();
	}

	/// <summary>
	/// The shot system; after a hit the hitter goes back to its waiting spot.
	/// </summary>
	protected virtual HitSystem createHitSystem()
	{
		HitSystem hitSystem = engine.addSystem<HitSystem>();
		hitSystem.init("setRunTargetWaiting", null, messageBus, engine);
		return hitSystem;
	}

	public virtual void start()
	{
		if (matchStartTime == 0)
			matchStartTime = (int)timestamp.now();
		finished = false;
		if (control != null)
			control.attach();
		matchSystem.begin();
		messenger.matchStarted.dispatch();
	}

	/// <summary>
	/// Goes on with a restored match: its state has been laid over the engine, and play resumes with
	/// the next serve.
	/// </summary>
	public virtual void restart()
	{
		start();
	}

	public virtual void pause()
	{
		if (paused || finished || engine == null)
			return;
		if (control != null)
			control.detach();
		messageBus.pause.dispatch();
		if (matchConfig.forfeitDialogue)
			matchConfig.forfeitDialogue.gameObject.SetActive(true);
	}

	public virtual void resume()
	{
		if (!paused || engine == null)
			return;
		if (matchConfig.forfeitDialogue)
			matchConfig.forfeitDialogue.gameObject.SetActive(false);
		messageBus.resume.dispatch();
		if (control != null && !finished)
			control.attach();
	}

	/// <summary>
	/// Gives the match up: the opponent wins it.
	/// </summary>
	public virtual void forfeit()
	{
		if (finished || engine == null)
			return;
		matchSystem.end();
		resume();
		messenger.matchForfeit.dispatch();
		finishMatch(false, true);
	}

	/// <summary>
	/// Ends the match: tells the view, then hands over to the mode's finish system.
	/// </summary>
	protected virtual void finishMatch(bool won, bool forfeited)
	{
		if (finished)
			return;
		finished = true;
		if (control != null)
			control.detach();
		messenger.matchFinished.dispatch(won, forfeited);
		StoreManager storeManager = App.isInstanceCreated() ? App.Instance().storeManager : null;
		FinishBaseSystem.finishMatch(engine, matchEntity, matchConfig, won, forfeited, storeManager, messageBus, messenger);
	}

	/// <summary>
	/// Plays the match again from love-all, when the finish screens ask for it.
	/// </summary>
	protected virtual void replay()
	{
		if (engine == null)
			return;
		matchConfig.isReplay = true;
		foreach (PlayerEntityWrapper player in new PlayerEntityWrapper[] { participants.player1, participants.player2 })
		{
			player.score = new Score();
			player.scoreConfig = new ScoreConfig();
			player.state.secondServe = false;
			player.events.reset();
		}
		participants.server = participants.player1;
		participants.receiver = participants.player2;
		foreach (CourtBlur blur in engine.entityParent.GetComponentsInChildren<CourtBlur>())
			blur.GetComponent<STDisplay>().visible = false;
		start();
	}

	private void pauseEntities()
	{
		setPaused(true);
	}

	private void resumeEntities()
	{
		setPaused(false);
	}

	private void setPaused(bool value)
	{
		paused = value;
		if (engine == null || !engine.entityParent)
			return;
		foreach (Pause pause in engine.entityParent.GetComponentsInChildren<Pause>())
			pause.paused = value;
	}

	private void changedVolume(double volume)
	{
		if (audioSystem)
			audioSystem.setVolume(volume);
	}

	public virtual void prepareToHide()
	{
		if (control != null)
			control.detach();
	}

	public virtual void dispose()
	{
		messageBus.pause.remove(new Action(pauseEntities));
		messageBus.resume.remove(new Action(resumeEntities));
		messenger.replay.remove(new Action(replay));
		messenger.changedVolume.remove(new Action<double>(changedVolume));
		if (control != null)
			control.detach();
		if (engine != null)
			engine.dispose();
		engine = null;
		if (courtBackground)
			courtBackground.dispose();
		courtBackground = null;
		StandardCourtLoader.unload();
		ForfeitDialogue dialogue = matchConfig != null ? matchConfig.forfeitDialogue : null;
		if (dialogue)
		{
			if (dialogue.forfeitButton)
				dialogue.forfeitButton.OnClick -= new Action(forfeit);
			if (dialogue.cancelButton)
				dialogue.cancelButton.OnClick -= new Action(resume);
			UnityEngine.Object.Destroy(dialogue.gameObject);
		}
	}

	/// <summary>
	/// The device's back key: pauses the match, or resumes a paused one.
	/// </summary>
	public virtual void handleBackButton()
	{
		if (finished)
			return;
		if (paused)
			resume();
		else
			pause();
	}

	public virtual Messenger getMessenger()
	{
		return messenger;
	}

	public virtual MessageBus getMessageBus()
	{
		return messageBus;
	}

	public virtual Engine getEngine()
	{
		return engine;
	}

	/// <summary>
	/// Shows or hides the court and what is drawn on it, while a tip is shown over the match.
	/// </summary>
	public virtual void setVisibleObjectsFortip(bool visible)
	{
		if (courtBackground)
			courtBackground.setVisible(visible);
		if (engine == null || !engine.entityParent)
			return;
		foreach (Renderer renderer in engine.entityParent.GetComponentsInChildren<Renderer>())
			renderer.enabled = visible;
	}

	public virtual int getMatchStartTime()
	{
		return matchStartTime;
	}

	public virtual void setMatchStartTime(int timeStamp)
	{
		matchStartTime = timeStamp;
	}
}
