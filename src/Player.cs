using System;
using UnityEngine;

/// <summary>
/// A player's match state. courtSide is 1 or -1, the sign of y on the player's own half;
/// serviceSide is 1 or -1 for the deuce or advantage court. bounds is the area the player may run
/// in.
/// </summary>
[Serializable]
public class Player : MonoBehaviour
{
	public int courtSide = 1;
	public int serviceSide = 1;
	public bool isServing;
	public bool secondServe;
	public bool leftHanded;
	/// <summary>Set for the one frame in which this player hits the ball.</summary>
	public bool hitBall;
	public bool approachingNet;
	public Rect bounds;
	public BallEntityWrapper ball;
	public PlayerEntityWrapper opponent;
}
