using System;

[Serializable]
public class WeightedRandom
{
	/// <summary>
	/// A random value from 0 to 1, drawn towards 1 by the weight: it is distributed as the largest
	/// of weight uniform draws, so weight 1 (or less) is uniform and a weight of 4 gives a value
	/// above 0.5 about 94% of the time. The hit systems read 1 as the most accurate result.
	/// </summary>
	public static double Get(int weight)
	{
		double value = UnityEngine.Random.value;
		return weight <= 1 ? value : Math.Pow(value, 1.0 / weight);
	}
}
