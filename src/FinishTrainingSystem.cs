using System;

/// <summary>
/// The end-of-match screens after a practice drill: the blurred court, then the scorecard, whose continue
/// button leaves the match.
/// </summary>
[Serializable]
public class FinishTrainingSystem : FinishBaseSystem
{
	protected override string matchType
	{
		get { return "Training"; }
	}

	protected override string flurryGameMode
	{
		get { return "training"; }
	}
}
