using System;
using UnityEngine;

/// <summary>
/// One candidate stroke (forehand, backhand or smash) that SetRunTargetHittingSystem plans: where
/// the racquet's sweet spot sits relative to the player, where and when the ball can be met there,
/// and how the timing and height compare.
/// </summary>
[Serializable]
public class ShotPlan
{
	/// <summary>The sweet spot relative to the player, in the player's own frame.</summary>
	public Point3d sweetSpot = new Point3d();
	/// <summary>Where the player stands relative to the ball when meeting it: minus the sweet spot, on the ground.</summary>
	public Vector3d sweetSpotOffset = new Vector3d();
	/// <summary>Where the sweet spot is now, with the player standing still.</summary>
	public Point3d playerStart = new Point3d();
	/// <summary>The ground point where the ball is met.</summary>
	public Point3d ballTarget = new Point3d();
	public string waitLabel;
	public bool isSmash;

	/// <summary>The lowest and highest ball heights the racquet reaches for this stroke.</summary>
	public double absMinHeight;
	public double absMaxHeight;

	/// <summary>NaN while no time has been found.</summary>
	public double ballTime = double.NaN;
	public double minTime = double.NaN;
	public double maxTime = double.NaN;
	public double playerTime = double.NaN;
	/// <summary>Ball time minus player time: positive when the player arrives with time to spare.</summary>
	public double timeDifference = double.NaN;
	public double ballHeight = double.NaN;
	public double heightFromSweetSpot = double.NaN;
	public bool heightInMaxRange;

	/// <summary>
	/// Sets the stroke up for a new plan and clears the results of the last one. A stroke whose wait
	/// label is "prepareSmash" is a smash. The reachable heights are the sweet spot height plus or
	/// minus the maximum reach, never below the ground.
	/// </summary>
	public virtual void InitShotPlan(Vector3 sweetSpot, double optimalReach, double maximumReach, string waitLabel)
	{
		this.sweetSpot.reset(sweetSpot.x, sweetSpot.y, sweetSpot.z);
		sweetSpotOffset.reset(-sweetSpot.x, -sweetSpot.y, 0);
		this.waitLabel = waitLabel;
		isSmash = waitLabel == "prepareSmash";
		absMinHeight = Math.Max(0, sweetSpot.z - maximumReach);
		absMaxHeight = sweetSpot.z + maximumReach;

		ballTime = double.NaN;
		minTime = double.NaN;
		maxTime = double.NaN;
		playerTime = double.NaN;
		timeDifference = double.NaN;
		ballHeight = double.NaN;
		heightFromSweetSpot = double.NaN;
		heightInMaxRange = false;
	}

	/// <summary>
	/// Places playerStart at the sweet spot of a player standing at the given position. The offset
	/// is mirrored as the run target is: x by court side and handedness, y by court side.
	/// </summary>
	public virtual void playerStartPoint(Point3d playerPosition, int courtSide, int handed)
	{
		playerStart.reset(playerPosition.x - sweetSpotOffset.x * courtSide * handed,
		                  playerPosition.y - sweetSpotOffset.y * courtSide,
		                  0);
	}
}
