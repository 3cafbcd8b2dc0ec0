using System;
using UnityEngine;

/// <summary>
/// The user's touch (or mouse) input during a match. While attached, a touch that starts asks for
/// the serve toss, and a touch that ends having moved at least minimumSwipe pixels is a swipe, kept
/// with its direction until reset. The swipe hits the ball when the user's hit system reports, in
/// the same frame, that the ball is hittable. It must be updated before that system each frame.
/// </summary>
[Serializable]
public class UserTouchControl : MonoBehaviour, UserControl
{
	/// <summary>The shortest swipe, in pixels at scale 1.</summary>
	[NonSerialized]
	public const double minimumSwipe = 10;

	private bool attached;
	private bool touched;
	private bool swiped;
	private bool pressing;
	private Vector2 start;
	private Vector2 direction;
	private int hittableFrame = -1;

	public virtual void Update()
	{
		if (!attached)
			return;
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
					begin(touch.position);
				else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && pressing)
					end(touch.position);
			}
		}
		else if (Input.GetMouseButtonDown(0))
			begin(Input.mousePosition);
		else if (Input.GetMouseButtonUp(0) && pressing)
			end(Input.mousePosition);
	}

	private void begin(Vector2 position)
	{
		pressing = true;
		touched = true;
		start = position;
	}

	private void end(Vector2 position)
	{
		pressing = false;
		Vector2 swipe = position - start;
		if (swipe.magnitude >= minimumSwipe * ScreenSize.scale)
		{
			swiped = true;
			direction = swipe;
		}
	}

	public virtual void attach()
	{
		attached = true;
	}

	public virtual void detach()
	{
		attached = false;
		pressing = false;
	}

	public virtual void reset()
	{
		touched = false;
		swiped = false;
		pressing = false;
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
