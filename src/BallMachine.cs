using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Feeds a drill's deliveries, in order and round again. On the ball machine entity it fires a
/// ball once its countdown (seconds, negative while it is not loaded) runs out; on a feeding
/// opponent, who plays its own shots, each shot is sent to the next delivery instead. label is the
/// machine's animation: "idle", or "fireLeft" / "fireRight" as it fires to that side.
/// </summary>
[Serializable]
public class BallMachine : MonoBehaviour
{
	public List<Delivery> deliveries;
	public int next;
	[NonSerialized]
	public double countdown = -1;
	public string label = "idle";

	/// <summary>
	/// Loads a ball, fired after the delay.
	/// </summary>
	public virtual void load(double delay)
	{
		countdown = delay;
	}

	/// <summary>
	/// The delivery to come, or null when there is none.
	/// </summary>
	public virtual Delivery peek()
	{
		if (deliveries == null || deliveries.Count == 0)
			return null;
		return deliveries[next % deliveries.Count];
	}

	/// <summary>
	/// Takes the delivery to come and moves on to the one after.
	/// </summary>
	public virtual Delivery take()
	{
		Delivery delivery = peek();
		next++;
		return delivery;
	}
}
