using System;

/// <summary>
/// Saves the CourtBlur component by its plain fields only: the blurred court's objects belong to the fresh engine, built from
/// the config.
/// </summary>
[Serializable]
public class CourtBlurCodec : ReflectionObjectCodec
{
}
