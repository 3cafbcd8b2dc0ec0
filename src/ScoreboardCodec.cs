using System;

/// <summary>
/// Saves the Scoreboard component by its plain fields only: the scoreboard's display objects belong to the fresh engine, built from
/// the config.
/// </summary>
[Serializable]
public class ScoreboardCodec : ReflectionObjectCodec
{
}
