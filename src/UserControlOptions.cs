using System;

/// <summary>
/// How the user steers the shots: by touch swipes or mouse drags.
/// </summary>
[Serializable]
public enum UserControlOptions
{
	touch,
	mouse
}
