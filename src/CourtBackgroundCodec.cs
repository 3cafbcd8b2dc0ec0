using System;

/// <summary>
/// Saves the CourtBackground component by its plain fields only: the court art and its objects belong to the fresh engine, built from
/// the config.
/// </summary>
[Serializable]
public class CourtBackgroundCodec : ReflectionObjectCodec
{
}
