using System;
using UnityEngine;

/// <summary>
/// Marks the court quad that pulses during the match.
/// </summary>
[Serializable]
public class CourtQuadHeartbeat : MonoBehaviour
{
}
