using System;

/// <summary>
/// The end-of-match screens after an exhibition match: the blurred court, then the scorecard, whose continue
/// button leaves the match.
/// </summary>
[Serializable]
public class FinishExhibitionSystem : FinishBaseSystem
{
	protected override string matchType
	{
		get { return "Exhibition"; }
	}

	protected override string flurryGameMode
	{
		get { return "exhibition"; }
	}
}
