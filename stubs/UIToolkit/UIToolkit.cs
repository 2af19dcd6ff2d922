// Stand-in for the UIToolkit UI library: the toolkit scene object that makes sprites, the per-frame
// runner (tweens over game time, touch dispatch from Input to the topmost button), the host hook for
// the example's `press SPRITE` command, and the Easing functions.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToolkit : MonoBehaviour
{
	public UISprite addSprite(string name, int x = 0, int y = 0, int depth = 0)
	{
		return new UISprite(this, name, x, y, depth);
	}

	// Host hook: a point (screen pixels, bottom-left origin) where the topmost visible, enabled
	// button or toggle with this normal image would get a touch.
	public static bool FindTouchPoint(string imageName, out Vector2 screenPoint)
	{
		float[] grid = { 0.5f, 0.3f, 0.7f, 0.1f, 0.9f };
		UISprite first = null;
		foreach (UISprite s in UIRunner.touchables())
		{
			if (s.imageName != imageName)
				continue;
			first = first ?? s;
			Vector3 q = s.position;
			foreach (float fy in grid)
				foreach (float fx in grid)
				{
					Vector2 p = new Vector2(q.x + s.width * fx, -q.y + s.height * fy);
					if (p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height && UIRunner.hit(p) == s)
					{
						screenPoint = new Vector2(p.x, Screen.height - p.y);
						return true;
					}
				}
		}
		screenPoint = first == null ? Vector2.zero : new Vector2(first.position.x + first.width / 2, Screen.height + first.position.y - first.height / 2);
		return first != null;
	}
}

internal static class UIRunner
{
	class Tween
	{
		public UIElement e;
		public bool alpha;
		public float duration, time;
		public Vector3 from, to;
		public Func<float, float> easing;
	}

	internal static List<UIElement> all = new List<UIElement>();
	internal static int count;
	static List<Tween> tweens = new List<Tween>();
	static UISprite touched;
	static UIScrollableHorizontalLayout scroller;

	static UIRunner()
	{
		EngineHost.BeforeUpdate += Tick;
	}

	// A new tween of the same kind on the same element replaces the old one.
	internal static void tween(UIElement e, bool alpha, float duration, Vector3 from, Vector3 to, Func<float, float> easing)
	{
		tweens.RemoveAll(t => t.e == e && t.alpha == alpha);
		tweens.Add(new Tween { e = e, alpha = alpha, duration = duration, from = from, to = to, easing = easing });
	}

	// Visible, enabled buttons and toggles, topmost first (lowest depth, then latest made).
	internal static List<UISprite> touchables()
	{
		List<UISprite> list = new List<UISprite>();
		foreach (UIElement e in all)
			if (e is UISprite s && s.touchable && !s.hidden && !s.dead)
				list.Add(s);
		list.Sort((a, b) => a.position.z != b.position.z ? a.position.z.CompareTo(b.position.z) : b.id.CompareTo(a.id));
		return list;
	}

	internal static UISprite hit(Vector2 p)
	{
		foreach (UISprite s in touchables())
			if (s.contains(p, s.touchOffsets(false)))
				return s;
		return null;
	}

	static void Tick()
	{
		all.RemoveAll(e => e.dead);
		tweens.RemoveAll(t => t.e.dead);
		foreach (Tween t in tweens.ToArray())
		{
			t.time += Time.deltaTime;
			float f = t.duration <= 0 ? 1 : Mathf.Clamp01(t.time / t.duration);
			Vector3 v = f >= 1 ? t.to : Vector3.Lerp(t.from, t.to, t.easing(f));
			if (t.alpha)
				((UISprite)t.e).alpha = v.x;
			else
				t.e.position = v;
			if (f >= 1)
				tweens.Remove(t);
		}
		if (Input.touchCount > 0)
			Dispatch(Input.GetTouch(0));
	}

	static void Dispatch(Touch touch)
	{
		Vector2 p = new Vector2(touch.position.x, Screen.height - touch.position.y);
		if (touch.phase == TouchPhase.Began)
		{
			touched = hit(p);
			scroller = null;
			foreach (UIElement e in all)
				if (e is UIScrollableHorizontalLayout l && !l.hidden && !l.dead && l.contains(p, default(UIEdgeOffsets)) && (touched == null || l.owns(touched)))
					scroller = l;
			scroller?.touchBegan(touched);
			touched?.touchDown();
		}
		else if (touch.phase == TouchPhase.Moved)
		{
			scroller?.onTouchMoved(touch, p);
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			UISprite s = touched;
			bool inside = s != null && !s.dead && touch.phase == TouchPhase.Ended && s.contains(p, s.touchOffsets(true));
			if (scroller != null && !scroller.touchEnded(s))
				inside = false;
			touched = null;
			scroller = null;
			if (inside)
				s.touchUpInside();
		}
	}
}

namespace Easing
{
	public static class Linear
	{
		public static float easeIn(float t) { return t; }
		public static float easeOut(float t) { return t; }
	}
}
