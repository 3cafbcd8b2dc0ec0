using System;
using UnityEngine;

/// <summary>
/// A player entity with the components the match reads through Participants, fetched once from
/// the entity. The score records belong to the wrapper, not to a component.
/// </summary>
[Serializable]
public class PlayerEntityWrapper
{
	public GameObject entity;
	public Player state;
	public PlayerEvents events;
	public PlayerConfig config;
	public Score score;
	public ScoreConfig scoreConfig = new ScoreConfig();
	private Position _position;

	public PlayerEntityWrapper(GameObject entity)
	{
		this.entity = entity;
		state = entity.GetComponent<Player>();
		events = entity.GetComponent<PlayerEvents>();
		PlayerConfigComponent configComponent = entity.GetComponent<PlayerConfigComponent>();
		if (configComponent != null)
			config = configComponent.playerConfig;
		_position = entity.GetComponent<Position>();
	}

	/// <summary>
	/// The player's current point on the court, read from the entity's Position each time.
	/// </summary>
	public virtual Point3d position
	{
		get { return _position.point; }
	}
}
