using System;
using UnityEngine;

/// <summary>
/// Marks the entity that shows where the ball bounced.
/// </summary>
[Serializable]
public class BounceDisplay : MonoBehaviour
{
}
