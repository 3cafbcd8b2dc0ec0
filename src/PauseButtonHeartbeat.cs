using System;
using UnityEngine;

/// <summary>
/// Marks the pause button that pulses during the match.
/// </summary>
[Serializable]
public class PauseButtonHeartbeat : MonoBehaviour
{
}
