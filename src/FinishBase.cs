using System;

/// <summary>
/// How a match ended, shared by the game that sets it, the finish system that shows it and the
/// score handler that records it. Each mode has its own subclass.
/// </summary>
[Serializable]
public class FinishBase
{
	public bool won;
	/// <summary>True when the player gave the match up.</summary>
	public bool forfeit;
}
