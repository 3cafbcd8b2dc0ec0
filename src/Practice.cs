using System;
using UnityEngine;

/// <summary>
/// A practice drill played against an opponent on the full match engine: the service drills, and
/// the rally (level-2) timing drills. The match is built as Tennis builds it; on the match entity
/// go the drill (the config's practice component) and its placement targets, on the opponent the
/// config's ball machine, whose deliveries its shots follow. The drill's system, not MatchSystem,
/// runs the points attempt by attempt and ends the match through the same finish as Tennis. The
/// player serves, except in the return drills (a placement drill against a server) where the
/// opponent does. A heads-up display shows score and attempts, target displays the targets, and
/// the pracometer each shot's timing where the config asks for it.
/// </summary>
[Serializable]
public class Practice : Tennis
{
	public PracticeComponent practice;
	public PlacementTargetComponent target;
	public PracticeSystem drill;

	protected override void createEntities()
	{
		base.createEntities();
		practice = matchConfig.practiceComponent.addTo(matchEntity);
		if (matchConfig.placementTarget)
			target = matchConfig.placementTarget.addTo(matchEntity);
		GameObject opponent = participants.player2.entity;
		if (matchConfig.ballMachine != null && !opponent.GetComponent<BallMachine>())
			opponent.AddComponent<BallMachine>().deliveries = matchConfig.ballMachine.deliveries;
		setServer();

		GameObject hud = engine.addEntity("PracticeHud");
		hud.AddComponent<PracticeHud>();
		hud.AddComponent<STDisplay>();
		hud.AddComponent<Pause>();

		if (target && target.targets != null)
		{
			PracticePlacement placement = practice as PracticePlacement;
			// Every target is shown when any of them scores, else the attempt's.
			if (placement && placement.anyTarget)
				for (int i = 0; i < target.targets.Length; i++)
					addTargetDisplay(i);
			else
				addTargetDisplay(-1);
		}

		if (matchConfig.pracometer)
		{
			GameObject pracometer = engine.addEntity("Pracometer");
			pracometer.AddComponent<Pracometer>();
			pracometer.AddComponent<STDisplay>().visible = false;
			pracometer.AddComponent<Pause>();
			GameObject marker = new GameObject("Marker");
			marker.transform.parent = pracometer.transform;
			pracometer.AddComponent<PositionSlider>().marker = marker.transform;
		}
	}

	private void addTargetDisplay(int index)
	{
		GameObject display = engine.addEntity("PlacementTarget");
		display.AddComponent<PlacementTargetDisplay>().index = index;
		display.AddComponent<Position>();
		display.AddComponent<STDisplay>().visible = false;
	}

	/// <summary>
	/// True when the player serves each attempt; in a return drill the opponent serves.
	/// </summary>
	protected virtual bool userServes
	{
		get { return !(practice is PracticePlacement); }
	}

	private void setServer()
	{
		participants.server = userServes ? participants.player1 : participants.player2;
		participants.receiver = userServes ? participants.player2 : participants.player1;
		participants.toHit = participants.server;
		participants.lastHitBy = participants.receiver;
	}

	protected override void createSystems()
	{
		base.createSystems();
		engine.addSystem<BallMachineSystem>().init(messageBus, engine);
		engine.addSystem<BallMachineAnimationSystem>().init(messageBus, engine);
		Type system = practice is PracticeTiming ? typeof(PracticeTimingSystem) : practice is PracticeService ? typeof(PracticeServiceSystem) : typeof(PracticePlacementSystem);
		drill = (PracticeSystem)engine.addSystem(system);
		drill.init(messageBus, messenger, engine, new Action<bool, bool>(finishMatch));
		engine.addSystem<PracometerSystem>().init(messageBus, engine);
		engine.addSystem<PracticeDisplaySystem>().init(messageBus, engine);
		engine.addSystem<PlacementTargetDisplaySystem>().init(messageBus, engine);
	}

	/// <summary>
	/// Starts play as Tennis does, with the drill running the points instead of MatchSystem.
	/// </summary>
	public override void start()
	{
		base.start();
		matchSystem.end();
		drill.begin();
	}

	public override void forfeit()
	{
		if (drill)
			drill.end();
		base.forfeit();
	}

	/// <summary>
	/// Plays the drill again from its first attempt and first delivery.
	/// </summary>
	protected override void replay()
	{
		if (engine == null)
			return;
		practice.score = 0;
		practice.attempts = 0;
		foreach (BallMachine machine in engine.entityParent.GetComponentsInChildren<BallMachine>())
		{
			machine.next = 0;
			machine.countdown = -1;
		}
		base.replay();
		setServer();
	}
}
