using System;
using UnityEngine;

/// <summary>
/// Judges a timing drill: a shot scores when it was met perfectly and lands in the far court; in a
/// rally drill every return landing in scores. A scoring shot is cheered.
/// </summary>
[Serializable]
public class PracticeTimingSystem : PracticeSystem
{
	public PracticeTimingNode node;

	protected override void gatherNode()
	{
		PracticeTiming timing = practice as PracticeTiming;
		Audio audio = matchEntity.GetComponent<Audio>();
		if (timing && audio)
			node = new PracticeTimingNode(timing, participants, events, audio, pause);
	}

	protected override bool landed(double x, double depth)
	{
		bool good = inCourt(x, depth) && (node.timing.rally || perfect);
		if (good)
			node.audio.play(Sound.Instance().PointOver);
		return good;
	}
}
