using System;

/// <summary>
/// The court, in the match engine's units: feet, with the net on y = 0, the court's long axis
/// along y (each player's half on the side of its courtSide) and x across, 0 on the centre line.
/// The "ball" sizes add the ball's radius, so a ball touching a line is in.
/// </summary>
[Serializable]
public class GameSize
{
	public const double ballRadius = 0.11;

	/// <summary>Half the singles court's width: 27 ft across.</summary>
	public const double courtWidthHalf = 13.5;

	/// <summary>Half the court's length: 78 ft from baseline to baseline.</summary>
	public const double courtLengthHalf = 39;

	/// <summary>The service line's distance from the net.</summary>
	public const double serviceBoxLength = 21;

	public const double ballCourtWidthHalf = courtWidthHalf + ballRadius;

	public const double ballCourtLengthHalf = courtLengthHalf + ballRadius;

	public const double ballServiceBoxLength = serviceBoxLength + ballRadius;
}
