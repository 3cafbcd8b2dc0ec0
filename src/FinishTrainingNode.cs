using System;

/// <summary>
/// What a finish system works on: the outcome, the players with their scores, the match audio and
/// the config. The node of every finish system; FinishDailyNode narrows it for the daily screens.
/// </summary>
[Serializable]
public class FinishTrainingNode
{
	public FinishBase finish;
	public Participants participants;
	public Audio audio;
	public MatchConfig config;

	public FinishTrainingNode(FinishBase finish, Participants participants, Audio audio, MatchConfig config)
	{
		this.finish = finish;
		this.participants = participants;
		this.audio = audio;
		this.config = config;
	}
}
