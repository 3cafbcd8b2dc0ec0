using System;
using UnityEngine;

/// <summary>
/// The ball's flight state. velocity is in feet per second; on a bounce the vertical speed is
/// turned up and scaled by bounciness, and the ground speed by friction times backSpin.
/// </summary>
[Serializable]
public class Ball : MonoBehaviour
{
	public Vector3d velocity = new Vector3d();
	/// <summary>True while a point is being played with this ball.</summary>
	public bool inPlay;
	/// <summary>True while the ball moves (from the toss until the point ends).</summary>
	public bool isActive;
	/// <summary>Bounces since the last hit.</summary>
	public int bounces;
	/// <summary>A serve lands at about 24-26 ft/s downward, so after its bounce it rises to no more
	/// than about 4 ft: within reach of the ground strokes' sweet spot, where the receiver meets it.</summary>
	public double bounciness = 0.62;
	public double friction = 0.8;
	/// <summary>1 for a flat ball; below 1 slows the ball more after the bounce.</summary>
	public double backSpin = 1;
}
