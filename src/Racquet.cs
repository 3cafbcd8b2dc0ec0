using System;
using UnityEngine;

/// <summary>
/// A racquet: power and accuracy factors applied to the shots, the reach it gives, the values shown
/// in the store and its colours.
/// </summary>
[Serializable]
public class Racquet
{
	public string id;

	public string name;

	public double powerFactor;

	public double accuracyFactor;

	public double displayPower;

	public double displayAccuracy;

	public double optimalReach;

	public double maximumReach;

	public Color highlightColour;

	public Color lowlightColour;

	public Racquet()
	{
	}

	public Racquet(RacquetData data)
	{
		id = data.id;
		name = data.name;
		powerFactor = data.powerFactor;
		accuracyFactor = data.accuracyFactor;
		displayPower = data.displayPower;
		displayAccuracy = data.displayAccuracy;
		optimalReach = data.optimalReach;
		maximumReach = data.maximumReach;
		highlightColour = STCommon.HexToRGB(data.highlightColour);
		lowlightColour = STCommon.HexToRGB(data.lowlightColour);
	}
}
