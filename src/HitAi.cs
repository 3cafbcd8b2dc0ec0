using System;
using UnityEngine;

/// <summary>
/// Marks a player whose shots the computer plays; while enabled, the AI hit system serves it.
/// </summary>
[Serializable]
public class HitAi : MonoBehaviour
{
}
