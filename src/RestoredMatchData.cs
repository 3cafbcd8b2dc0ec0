using System;
using Boo.Lang;

/// <summary>
/// A stored match made ready to play again: its rebuilt config, its start time, and the view (with
/// that view's data) to go back to when it ends.
/// </summary>
[Serializable]
public class RestoredMatchData
{
	public MatchConfig match;
	public int matchStartTime;
	public string oldView;
	public Hash additionalData;
}
