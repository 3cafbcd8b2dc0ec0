using System;

/// <summary>
/// A service drill: the player serves, and a serve scores when it lands in the attempt's target;
/// a Flamer drill wants a flaming serve there.
/// </summary>
[Serializable]
public class PracticeService : PracticeComponent
{
	public enum Type
	{
		Serve,
		Flamer
	}

	public Type type;

	public PracticeService()
	{
	}

	public PracticeService(int requiredScore, int maxAttempts, Type type) : base(requiredScore, maxAttempts, false)
	{
		this.type = type;
	}

	protected override void assign(PracticeComponent settings)
	{
		base.assign(settings);
		type = ((PracticeService)settings).type;
	}
}
