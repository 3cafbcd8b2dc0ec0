using System;

/// <summary>
/// A span of time from min to max, in seconds; NaN in both when there is none.
/// </summary>
[Serializable]
public class Range
{
	public double min = double.NaN;
	public double max = double.NaN;
}
