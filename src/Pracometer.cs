using System;
using UnityEngine;

/// <summary>
/// The timing meter shown after each of the player's shots: timing is -1 (late) to 1 (early), 0
/// met at the sweet spot, and perfect says the shot was perfect. It shows for showTime seconds.
/// </summary>
[Serializable]
public class Pracometer : MonoBehaviour
{
	[NonSerialized]
	public const double showTime = 1.5;

	public double timing;
	public bool perfect;
	/// <summary>Seconds it stays shown.</summary>
	public double remaining;
}
