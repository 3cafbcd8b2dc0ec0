using System;
using UnityEngine;

/// <summary>
/// A pair of shoes: the percentage they add to running speed and reaction time per gender, the
/// value shown in the store and their colours.
/// </summary>
[Serializable]
public class Shoe
{
	public string id;

	public string name;

	public double runningSpeedMale;

	public double runningSpeedFemale;

	public double reactionTimeMale;

	public double reactionTimeFemale;

	public double displayRunningSpeedMale;

	public Color color1;

	public Color color2;

	public Shoe()
	{
	}

	public Shoe(ShoeData data)
	{
		id = data.id;
		name = data.name;
		runningSpeedMale = data.runningSpeedMale;
		runningSpeedFemale = data.runningSpeedFemale;
		reactionTimeMale = data.reactionTimeMale;
		reactionTimeFemale = data.reactionTimeFemale;
		displayRunningSpeedMale = data.displayRunningSpeedMale;
		color1 = STCommon.HexToRGB(data.color1);
		color2 = STCommon.HexToRGB(data.color2);
	}
}
