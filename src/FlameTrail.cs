using System;
using UnityEngine;

/// <summary>
/// Marks the entity that draws the flame behind a flaming shot.
/// </summary>
[Serializable]
public class FlameTrail : MonoBehaviour
{
}
