using System;
using UnityEngine;

/// <summary>
/// The player's energy, 0 to 100, as a filling heart with the value written beside it.
/// </summary>
[Serializable]
public class HeartEnergyBar : MonoBehaviour
{
	public tk2dUIProgressBar fill;
	public tk2dTextMesh valueText;

	[NonSerialized]
	public double energy;

	public virtual void setEnergyValue(double value)
	{
		energy = Math.Max(0, Math.Min(EnergyManagerService.fullEnergy, value));
		fill.Value = (float)(energy / EnergyManagerService.fullEnergy);
		valueText.text = Math.Floor(energy).ToString();
	}
}
