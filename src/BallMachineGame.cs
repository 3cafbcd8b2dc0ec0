using System;
using UnityEngine;

/// <summary>
/// A practice drill against a ball machine: the timing drills of level 1 and the placement drills.
/// It is Practice with the opponent's place taken by the machine, on the middle of the far
/// baseline, which feeds each attempt's ball (its deliveries in turn); the player plays it back.
/// </summary>
[Serializable]
public class BallMachineGame : Practice
{
	protected override PlayerEntityWrapper createPlayer(string name, PlayerConfig config, Racquet racquet, int courtSide, bool user, BallEntityWrapper ball)
	{
		if (user)
			return base.createPlayer(name, config, racquet, courtSide, user, ball);
		GameObject entity = engine.addEntity("BallMachine");
		Player player = entity.AddComponent<Player>();
		player.courtSide = courtSide;
		player.ball = ball;
		entity.AddComponent<PlayerEvents>();
		entity.AddComponent<PlayerConfigComponent>().playerConfig = config;
		entity.AddComponent<Position>().point.reset(0, courtSide * (GameSize.courtLengthHalf + 1), 0);
		entity.AddComponent<Hitting>();
		entity.AddComponent<STDisplay>();
		entity.AddComponent<Pause>();
		entity.AddComponent<Audio>();
		entity.AddComponent<BallMachine>().deliveries = matchConfig.ballMachine != null ? matchConfig.ballMachine.deliveries : null;
		PlayerEntityWrapper wrapper = new PlayerEntityWrapper(entity);
		wrapper.score = new Score();
		return wrapper;
	}

	/// <summary>
	/// The machine starts every attempt.
	/// </summary>
	protected override bool userServes
	{
		get { return false; }
	}
}
