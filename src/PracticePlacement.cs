using System;

/// <summary>
/// A placement drill: a ball scores when it lands in the target of the attempt (the drill's targets
/// are taken in turn), or, with anyTarget, in any of them.
/// </summary>
[Serializable]
public class PracticePlacement : PracticeComponent
{
	public bool anyTarget;

	public PracticePlacement()
	{
	}

	public PracticePlacement(int requiredScore, int maxAttempts, bool rally) : base(requiredScore, maxAttempts, rally)
	{
	}

	public PracticePlacement(int requiredScore, int maxAttempts, bool rally, bool anyTarget) : base(requiredScore, maxAttempts, rally)
	{
		this.anyTarget = anyTarget;
	}

	protected override void assign(PracticeComponent settings)
	{
		base.assign(settings);
		anyTarget = ((PracticePlacement)settings).anyTarget;
	}
}
