using System;

/// <summary>
/// Training levels as ProgressStore.getCurrentTrainingLevel() counts them: 0 while the tutorial
/// is not done, then one star more for each training rank reached (novice 1 ... superstar 5).
/// </summary>
[Serializable]
public class TrainingLevels
{
	public const int FiveStar = 5;
}
