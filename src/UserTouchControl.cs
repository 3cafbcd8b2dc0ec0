using System;
using UnityEngine;

/// <summary>
/// The user's touch (or mouse) input during a match. While attached, a touch that starts asks for
/// the serve toss, and a touch that ends having moved at least minimumSwipe pixels is a swipe, kept
/// with its direction until reset. The swipe hits the ball when the user's hit system reports, in
/// the same frame, that the ball is hittable. It must be updated before that system each frame.
/// </summary>
[Serializable]
public class UserTouchControl : UserSwipeControl
{
	/// <summary>The shortest swipe, in pixels at scale 1.</summary>
	[NonSerialized]
	public const double minimumSwipe = 10;

	private bool pressing;
	private Vector2 start;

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

	public override void detach()
	{
		base.detach();
		pressing = false;
	}

	public override void reset()
	{
		base.reset();
		pressing = false;
	}
}
