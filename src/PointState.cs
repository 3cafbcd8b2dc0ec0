using System;
using UnityEngine;

/// <summary>
/// What has happened in the current point. bounce, hitNet, hitNetAndOver and outOfBounds are
/// raised by the ball physics and cleared by the rules; pointCompleteState holds the pending
/// outcome code (0 none, 1 serve out, 2 net cord, 3 no swing, 4 server won, 5 receiver won) while
/// pointCompleteCountdown runs down in seconds.
/// </summary>
[Serializable]
public class PointState : MonoBehaviour
{
	public bool bounce;
	/// <summary>Bounces since the last hit; 1 is the first bounce.</summary>
	public int bounceCount;
	public Point3d bounceLocation = new Point3d();
	public bool hitNet;
	public bool hitNetAndOver;
	public bool serveHitNetAndOver;
	public bool outOfBounds;
	public bool playerSwungAtBall;
	/// <summary>True when the point ended on a winner, so the players celebrate or despair.</summary>
	public bool winner;
	public int pointCompleteState;
	public double pointCompleteCountdown;
	/// <summary>True once the win or lose animation has been started for the pending outcome.</summary>
	public bool pointCompleteAnimated;
}
