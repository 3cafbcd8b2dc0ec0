using System;

/// <summary>
/// The end-of-match screens after a tour match: the blurred court, then the scorecard, whose continue
/// button leaves the match.
/// </summary>
[Serializable]
public class FinishTourSystem : FinishBaseSystem
{
	protected override string matchType
	{
		get { return "Tour"; }
	}

	protected override string flurryGameMode
	{
		get { return "tour"; }
	}
}
