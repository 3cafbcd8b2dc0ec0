using System;
using UnityEngine;

/// <summary>
/// Who plays the match: both players, the ball, and the roles they hold in the current point.
/// toHit and lastHitBy swap each time the ball is hit.
/// </summary>
[Serializable]
public class Participants : MonoBehaviour
{
	public PlayerEntityWrapper player1;
	public PlayerEntityWrapper player2;
	public PlayerEntityWrapper server;
	public PlayerEntityWrapper receiver;
	public PlayerEntityWrapper toHit;
	public PlayerEntityWrapper lastHitBy;
	public BallEntityWrapper ball;
}
