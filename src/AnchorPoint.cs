using System;
using UnityEngine;

/// <summary>
/// The point of its object that stands at the object's position, as fractions of its size: (0.5,
/// 0) is the middle of the bottom edge.
/// </summary>
[Serializable]
public class AnchorPoint : MonoBehaviour
{
	public Vector2 anchor = new Vector2(0.5f, 0.5f);
}
