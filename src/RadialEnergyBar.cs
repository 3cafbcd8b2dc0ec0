using System;
using UnityEngine;

/// <summary>
/// A ring filled to a percentage, 0 to 100: the energy, or the part of the current regeneration
/// cycle gone by.
/// </summary>
[Serializable]
public class RadialEnergyBar : MonoBehaviour
{
	[NonSerialized]
	public App app;

	public tk2dUIProgressBar fill;

	[NonSerialized]
	public double energy;

	public virtual void setEnergyValue(double value)
	{
		energy = Math.Max(0, Math.Min(100, value));
		fill.Value = (float)(energy / 100);
	}
}
