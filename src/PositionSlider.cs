using System;
using UnityEngine;

/// <summary>
/// A marker that slides across its bar: position moves towards target (both from -1 to 1) and the
/// marker's local x follows, at halfWidth for 1. Only display state, rebuilt with the match.
/// </summary>
[Serializable]
public class PositionSlider : MonoBehaviour
{
	public Transform marker;
	public double position;
	public double target;
	/// <summary>How far position moves in a second.</summary>
	public double speed = 4;
	public float halfWidth = 1;

	/// <summary>
	/// Moves the marker on by that many seconds.
	/// </summary>
	public virtual void slide(double time)
	{
		double step = speed * time;
		position = Math.Abs(target - position) <= step ? target : position + Math.Sign(target - position) * step;
		if (marker)
		{
			Vector3 at = marker.localPosition;
			at.x = (float)position * halfWidth;
			marker.localPosition = at;
		}
	}
}
