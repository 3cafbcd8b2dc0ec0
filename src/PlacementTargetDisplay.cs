using System;
using UnityEngine;

/// <summary>
/// Marks a placement target on the court: the entity's Position is set to the target's centre,
/// its display sized to it, and it shows while the target is in play. index is the drill target
/// it shows, or -1 for the target of the attempt being played.
/// </summary>
[Serializable]
public class PlacementTargetDisplay : MonoBehaviour
{
	public int index = -1;
}
