using System;
using UnityEngine;

/// <summary>
/// Marks the court entity that carries the venue's background art.
/// </summary>
[Serializable]
public class CourtBackground : MonoBehaviour
{
}
