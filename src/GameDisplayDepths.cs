using System;

/// <summary>
/// z of the match screens' overlays; a smaller z is nearer the camera, the court being at 0 and
/// behind.
/// </summary>
[Serializable]
public class GameDisplayDepths
{
	public const double scoreCard = -10;
	public const double finalScoreCard = -15;
	public const double tutorialOverlay = -20;
}
