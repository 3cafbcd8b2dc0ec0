using System;
using UnityEngine;

/// <summary>
/// Marks the entity that shows the match's overlay messages (fault, out, net...).
/// </summary>
[Serializable]
public class OverlayText : MonoBehaviour
{
}
