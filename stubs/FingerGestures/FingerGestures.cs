// Stand-in for the FingerGestures gesture library: recognises taps and swipes of the first touch
// from Input each frame and raises OnFingerTap / OnSwipe. Positions are screen pixels with the
// origin at the bottom left, as Input gives them.

using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection
	{
		Left,
		Right,
		Up,
		Down
	}

	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 position);

	static SwipeEventHandler onSwipe;
	static FingerTapEventHandler onFingerTap;
	static bool hooked;

	public static event SwipeEventHandler OnSwipe
	{
		add { Hook(); onSwipe += value; }
		remove { onSwipe -= value; }
	}

	public static event FingerTapEventHandler OnFingerTap
	{
		add { Hook(); onFingerTap += value; }
		remove { onFingerTap -= value; }
	}

	// A tap moves less than this many pixels and lasts at most TapMaxDuration seconds.
	const float TapMaxMove = 20f;
	const float TapMaxDuration = 0.5f;
	// A swipe lasts at most SwipeMaxDuration seconds, moves at least SwipeMinScreenFraction of the
	// screen width, and moves along its main axis at least SwipeAxisRatio times as far as across it.
	const float SwipeMaxDuration = 0.3f;
	const float SwipeMinScreenFraction = 0.1f;
	const float SwipeAxisRatio = 2f;

	static bool touching;
	static Vector2 startPosition;
	static float startTime;

	// Recognition starts when the first script subscribes. The flag is cleared with the other
	// statics between tests, so the next subscription hooks the fresh frame event again.
	static void Hook()
	{
		if (hooked)
			return;
		hooked = true;
		EngineHost.BeforeUpdate += Recognise;
	}

	static void Recognise()
	{
		if (Input.touchCount < 1)
			return;

		Touch touch = Input.GetTouch(0);
		switch (touch.phase)
		{
		case TouchPhase.Began:
			touching = true;
			startPosition = touch.position;
			startTime = Time.time;
			break;
		case TouchPhase.Canceled:
			touching = false;
			break;
		case TouchPhase.Ended:
			if (touching)
			{
				touching = false;
				Ended(touch.position, Time.time - startTime);
			}
			break;
		}
	}

	static void Ended(Vector2 endPosition, float duration)
	{
		Vector2 move = endPosition - startPosition;
		float distance = move.magnitude;

		if (distance < TapMaxMove && duration <= TapMaxDuration)
		{
			if (onFingerTap != null)
				onFingerTap(0, endPosition);
			return;
		}

		if (duration > SwipeMaxDuration || distance < SwipeMinScreenFraction * Screen.width)
			return;

		float absX = Mathf.Abs(move.x);
		float absY = Mathf.Abs(move.y);
		SwipeDirection direction;
		if (absX >= SwipeAxisRatio * absY)
			direction = move.x < 0f ? SwipeDirection.Left : SwipeDirection.Right;
		else if (absY >= SwipeAxisRatio * absX)
			direction = move.y < 0f ? SwipeDirection.Down : SwipeDirection.Up;
		else
			return;

		float velocity = distance / Mathf.Max(duration, 0.001f);
		if (onSwipe != null)
			onSwipe(startPosition, direction, velocity);
	}
}
