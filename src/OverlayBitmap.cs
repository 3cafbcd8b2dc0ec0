using System;
using UnityEngine;

/// <summary>
/// Marks the entity that shows a picture over the court, as OverlayText shows a text.
/// </summary>
[Serializable]
public class OverlayBitmap : MonoBehaviour
{
}
