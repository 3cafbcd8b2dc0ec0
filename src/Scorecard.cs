using System;
using UnityEngine;

/// <summary>
/// Marks the entity that shows the scorecard between games.
/// </summary>
[Serializable]
public class Scorecard : MonoBehaviour
{
	/// <summary>Seconds the scorecard takes to fade in or out.</summary>
	[NonSerialized]
	public static double scorecardTransitionTime = 0.2;
}
