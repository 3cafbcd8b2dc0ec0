using System;
using UnityEngine;

/// <summary>
/// The ball entity with the components players and match systems read, fetched once from the
/// entity.
/// </summary>
[Serializable]
public class BallEntityWrapper
{
	public GameObject entity;
	public Ball state;
	public PositionInFive positionInFive;
	public STDisplay display;
	private Position _position;

	public BallEntityWrapper(GameObject entity)
	{
		this.entity = entity;
		state = entity.GetComponent<Ball>();
		positionInFive = entity.GetComponent<PositionInFive>();
		display = entity.GetComponent<STDisplay>();
		_position = entity.GetComponent<Position>();
	}

	/// <summary>
	/// The ball's current point, read from the entity's Position each time.
	/// </summary>
	public virtual Point3d position
	{
		get { return _position.point; }
	}
}
