using System;
using UnityEngine;

/// <summary>
/// What the user's touch and keyboard controls share: while attached, a touch asks for the serve toss
/// and a swipe is kept with its direction until reset. The swipe hits the ball when the user's hit
/// system reports, in the same frame, that the ball is hittable.
/// </summary>
[Serializable]
public abstract class UserSwipeControl : MonoBehaviour, UserControl
{
	protected bool attached;
	protected bool touched;
	protected bool swiped;
	protected Vector2 direction;
	private int hittableFrame = -1;

	public virtual void attach()
	{
		attached = true;
	}

	public virtual void detach()
	{
		attached = false;
	}

	public virtual void reset()
	{
		touched = false;
		swiped = false;
		direction = Vector2.zero;
	}

	public virtual void ballIsHittable()
	{
		hittableFrame = Time.frameCount;
	}

	/// <summary>True when a swipe is waiting and the ball was reported hittable this frame.</summary>
	public virtual bool isHit()
	{
		return swiped && hittableFrame == Time.frameCount;
	}

	/// <summary>True once for each touch since the last reset: the toss it asks for is taken.</summary>
	public virtual bool tossBall()
	{
		bool toss = touched;
		touched = false;
		return toss;
	}

	public virtual bool wouldHit()
	{
		return swiped;
	}

	public virtual bool wouldToss()
	{
		return touched;
	}

	/// <summary>The last swipe, in screen pixels (x to the right, y up).</summary>
	public virtual Vector2 swipeDirection()
	{
		return direction;
	}

	public virtual object isAttached
	{
		[Boo.Lang.DuckTyped]
		get { return attached; }
	}
}
