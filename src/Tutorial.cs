using System;
using UnityEngine;

/// <summary>
/// The scripted hitting lesson: one point of a match, played as Tennis plays it, with the shots
/// taken from the tutorial's script (TutorialHitSystem) and TutorialSystem stopping play at the
/// toss, the serve and each of the player's shots until the player answers its prompt. The
/// player's input is on only while a prompt is up. The point over, the match ends through the
/// same finish as Tennis.
/// </summary>
[Serializable]
public class Tutorial : Tennis
{
	public TutorialHitSystem tutorialHitSystem;

	public override void initialise(MatchConfig match)
	{
		GameType onePoint = new GameType(1);
		onePoint.scoreType = ScoreType.points;
		onePoint.assign(match);
		base.initialise(match);
	}

	protected override void createEntities()
	{
		base.createEntities();
		matchEntity.AddComponent<TutorialState>().createOverlay();
	}

	protected override HitSystem createHitSystem()
	{
		tutorialHitSystem = engine.addSystem<TutorialHitSystem>();
		tutorialHitSystem.init("setRunTargetWaiting", null, messageBus, engine);
		return tutorialHitSystem;
	}

	protected override void createSystems()
	{
		base.createSystems();
		engine.addSystem<TutorialSystem>().init(messageBus, control, engine, tutorialHitSystem);
	}

	public override void start()
	{
		base.start();
		if (control != null)
			control.detach();
	}
}
