using System;

[Serializable]
public class AnimationNames
{
	/// <summary>
	/// The long grunt: a player config's grunt is "none", "short" or this.
	/// </summary>
	public const string @long = "long";
}
