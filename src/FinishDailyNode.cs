using System;

/// <summary>
/// The node of the daily finish screens. It is a FinishTrainingNode so that the base system's
/// steps, which take that node, run on it too.
/// </summary>
[Serializable]
public class FinishDailyNode : FinishTrainingNode
{
	public FinishDailyNode(FinishDaily finish, Participants participants, Audio audio, MatchConfig config)
		: base(finish, participants, audio, config)
	{
	}
}
