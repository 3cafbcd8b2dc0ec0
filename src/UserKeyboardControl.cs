using System;
using UnityEngine;

/// <summary>
/// The user's keyboard input during a match, for desktop play and testing: space asks for the serve
/// toss, and an arrow key is a swipe that way. Otherwise it answers as UserTouchControl does: the
/// swipe is kept until reset and hits when the ball is reported hittable in the same frame.
/// </summary>
[Serializable]
public class UserKeyboardControl : UserSwipeControl
{
	/// <summary>How long, in pixels at scale 1, the swipe an arrow key makes is.</summary>
	[NonSerialized]
	public const float swipeLength = 100;

	public virtual void Update()
	{
		if (!attached)
			return;
		if (Input.GetKeyDown(KeyCode.Space))
			touched = true;
		if (Input.GetKeyDown(KeyCode.LeftArrow))
			swipe(new Vector2(-1, 0));
		else if (Input.GetKeyDown(KeyCode.RightArrow))
			swipe(new Vector2(1, 0));
		else if (Input.GetKeyDown(KeyCode.UpArrow))
			swipe(new Vector2(0, 1));
		else if (Input.GetKeyDown(KeyCode.DownArrow))
			swipe(new Vector2(0, -1));
	}

	private void swipe(Vector2 way)
	{
		touched = true;
		swiped = true;
		direction = way * (swipeLength * (float)ScreenSize.scale);
	}
}
