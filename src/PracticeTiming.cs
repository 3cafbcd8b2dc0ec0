using System;

/// <summary>
/// A timing drill: a ball scores when it is met perfectly (a flaming shot) and lands in. A rally
/// drill (the second drills of each tier) counts every good return of the rally instead.
/// </summary>
[Serializable]
public class PracticeTiming : PracticeComponent
{
	public PracticeTiming()
	{
	}

	public PracticeTiming(int requiredScore, int maxAttempts, bool rally) : base(requiredScore, maxAttempts, rally)
	{
	}
}
