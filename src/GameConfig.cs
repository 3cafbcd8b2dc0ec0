using System;
using UnityEngine;

/// <summary>
/// Physics and shot-target settings of the match engine, in its units: feet and seconds, court
/// as GameSize describes it. Target boxes are given for the far half and for a serve from the
/// deuce court: the hit systems mirror them by courtSide and serviceSide. Widths are distances
/// from the centre line, depths distances from the net.
/// </summary>
[Serializable]
public class GameConfig
{
	/// <summary>Downward acceleration, ft/s².</summary>
	public const double gravity = 32.2;

	/// <summary>Upward speed of the serve toss, released at 5 ft: it peaks near 9 ft.</summary>
	public const double ballTossSpeed = 16;

	/// <summary>Time from the start of a swing to the racquet meeting the ball.</summary>
	public const double racquetSwingTime = 0.2;

	// First serve: anywhere in most of the service box (21 ft deep, 13.5 ft wide).
	public const double serveTargetWidthMin = 1.5;
	public const double serveTargetWidthMax = 12.5;
	public const double serveTargetDepthMin = 13;
	public const double serveTargetDepthMax = 20;

	// Second serve: a safer box, away from the lines.
	public const double secondServeTargetWidthMin = 3;
	public const double secondServeTargetWidthMax = 10.5;
	public const double secondServeTargetDepthMin = 14;
	public const double secondServeTargetDepthMax = 18.5;

	// Perfect serve: the outer corner of the box, close to the lines.
	public const double perfectServeTargetWidthMin = 9.5;
	public const double perfectServeTargetWidthMax = 13;
	public const double perfectServeTargetDepthMin = 17.5;
	public const double perfectServeTargetDepthMax = 20.5;

	// Ground strokes: beyond the service line and short of the baseline (39 ft).
	public const double shotTargetWidthMax = 11.5;
	public const double shotTargetDepthMin = 24;
	public const double shotTargetDepthMax = 36;

	// Perfect shots: deep and close to the side lines.
	public const double perfectShotTargetWidthMax = 12.5;
	public const double perfectShotTargetDepthMin = 31;
	public const double perfectShotTargetDepthMax = 38;

	// Where the ball is best met, from the player's position: x to the racquet side (mirrored
	// for the backhand and for left-handers by the hitting system), z the height.
	public static readonly Vector3 forehandSweetSpot = new Vector3(2.5f, 0f, 3f);
	public static readonly Vector3 backhandSweetSpot = new Vector3(-2.5f, 0f, 3f);
	public static readonly Vector3 smashSweetSpot = new Vector3(1f, 0f, 8f);

	// Where players stand for a serve: x from the centre line towards the service side, y from
	// the net. The server stands just behind the baseline; a receiver further back for a first
	// serve than for a second.
	public static readonly Vector2 serveStand = new Vector2(1.5f, 40f);
	public static readonly Vector2 receiveStand = new Vector2(9f, 42f);
	public static readonly Vector2 receiveSecondStand = new Vector2(9f, 40f);
}
