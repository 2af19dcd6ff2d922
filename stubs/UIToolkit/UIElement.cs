// Stand-in for the UIToolkit UI library: the common base of sprites and layouts (position in screen
// pixels from the top-left with y negative going down, z = depth; size, scale, hidden, parent),
// the positioning helpers and the position tweens. Written from the callers in src/.
using System;
using UnityEngine;
using XA = UIxAnchor;
using YA = UIyAnchor;

public enum UIxAnchor { Left, Center, Right }
public enum UIyAnchor { Top, Center, Bottom }

public struct UIEdgeOffsets
{
	public int top, left, bottom, right;

	public UIEdgeOffsets(int offset)
	{
		top = left = bottom = right = offset;
	}
}

public class UIElement
{
	internal UIToolkit kit;
	internal UIElement _parent;
	internal Vector3 _local;
	internal Vector2 _size;
	internal Vector3 _scale = Vector3.one;
	internal int id;
	bool _hidden, _hiddenByParent;

	internal UIElement(UIToolkit kit, Vector3 local, Vector2 size)
	{
		this.kit = kit;
		_local = local;
		_size = size;
		id = UIRunner.count++;
		UIRunner.all.Add(this);
	}

	// The toolkit that owns it was destroyed (e.g. by a level load): the element is gone.
	internal bool dead { get { return kit is not null && kit == null; } }

	public Vector3 position
	{
		get { return _parent == null ? _local : _parent.position + _local; }
		set { _local = _parent == null ? value : value - _parent.position; }
	}

	public Vector3 localPosition { get { return _local; } }

	public virtual Vector3 scale { set { _scale = value; } }

	public virtual float width { get { return _size.x * _scale.x; } }

	public virtual float height { get { return _size.y * _scale.y; } }

	public void setSize(float width, float height)
	{
		_size = new Vector2(width, height);
	}

	// Children follow their parent: hidden with it, and back to their own state when it shows again.
	public bool hidden
	{
		get { return _hidden || _hiddenByParent; }
		set
		{
			_hidden = value;
			_hiddenByParent = false;
			follow();
		}
	}

	void follow()
	{
		foreach (UIElement e in UIRunner.all.ToArray())
			if (e != this && owns(e))
			{
				e._hiddenByParent = hidden;
				e.follow();
			}
	}

	internal virtual bool owns(UIElement e)
	{
		return e._parent == this;
	}

	// The child keeps its place on screen; from now on it moves with the parent.
	public UIElement parentUIObject
	{
		set
		{
			Vector3 p = position;
			_parent = value;
			if (kit is null && value != null)
				kit = value.kit;
			position = p;
		}
	}

	public int zIndex
	{
		set { Vector3 p = position; position = new Vector3(p.x, p.y, value); }
	}

	internal bool contains(Vector2 p, UIEdgeOffsets o)
	{
		Vector3 q = position;
		return p.x >= q.x - o.left && p.x <= q.x + width + o.right && p.y >= -q.y - o.top && p.y <= -q.y + height + o.bottom;
	}

	float parentWidth { get { return _parent != null ? _parent.width : Screen.width; } }

	float parentHeight { get { return _parent != null ? _parent.height : Screen.height; } }

	// The one positioning core: offsets in pixels from the parent's (or the screen's) edges or centre.
	void place(XA xa, float xPx, YA ya, float yPx)
	{
		float left = 0, top = 0, w = parentWidth, h = parentHeight;
		if (_parent != null)
		{
			Vector3 p = _parent.position;
			left = p.x;
			top = -p.y;
		}
		float x = xa == XA.Left ? left + xPx : xa == XA.Right ? left + w - xPx - width : left + (w - width) / 2 + xPx;
		float y = ya == YA.Top ? top + yPx : ya == YA.Bottom ? top + h - yPx - height : top + (h - height) / 2 + yPx;
		position = new Vector3(x, -y, position.z);
	}

	public void positionFromTopLeft(float top, float left) { place(XA.Left, left * parentWidth, YA.Top, top * parentHeight); }
	public void positionFromTopLeft(float top, float left, UIyAnchor ya, UIxAnchor xa) { place(xa, left * parentWidth, ya, top * parentHeight); }
	public void positionFromTopRight(float top, float right) { place(XA.Right, right * parentWidth, YA.Top, top * parentHeight); }
	public void positionFromBottomLeft(float bottom, float left) { place(XA.Left, left * parentWidth, YA.Bottom, bottom * parentHeight); }
	public void positionFromBottomRight(float bottom, float right) { place(XA.Right, right * parentWidth, YA.Bottom, bottom * parentHeight); }
	public void positionFromTop(float top) { positionFromTop(top, 0); }
	public void positionFromTop(float top, float x) { place(XA.Center, x * parentWidth, YA.Top, top * parentHeight); }
	public void positionFromTop(float top, float x, UIyAnchor ya, UIxAnchor xa) { place(xa, x * parentWidth, ya, top * parentHeight); }
	public void positionFromBottom(float bottom) { positionFromBottom(bottom, 0); }
	public void positionFromBottom(float bottom, float x) { place(XA.Center, x * parentWidth, YA.Bottom, bottom * parentHeight); }
	public void positionFromBottom(float bottom, float x, UIyAnchor ya, UIxAnchor xa) { place(xa, x * parentWidth, ya, bottom * parentHeight); }
	public void positionFromLeft(float left) { positionFromLeft(0, left); }
	public void positionFromLeft(float y, float left) { place(XA.Left, left * parentWidth, YA.Center, y * parentHeight); }
	public void positionFromRight(float right) { positionFromRight(0, right); }
	public void positionFromRight(float y, float right) { place(XA.Right, right * parentWidth, YA.Center, y * parentHeight); }
	public void positionFromCenter(float y, float x) { place(XA.Center, x * parentWidth, YA.Center, y * parentHeight); }
	public void positionCenter() { place(XA.Center, 0, YA.Center, 0); }
	public void pixelsFromTop(float py) { place(XA.Center, 0, YA.Top, py); }
	public void pixelsFromTopLeft(float py, float px) { place(XA.Left, px, YA.Top, py); }
	public void pixelsFromTopRight(float py, float px) { place(XA.Right, px, YA.Top, py); }
	public void pixelsFromBottom(float py) { pixelsFromBottom(py, 0); }
	public void pixelsFromBottom(float py, float px) { place(XA.Center, px, YA.Bottom, py); }
	public void pixelsFromBottomLeft(float py, float px) { place(XA.Left, px, YA.Bottom, py); }
	public void pixelsFromBottomRight(float py, float px) { place(XA.Right, px, YA.Bottom, py); }

	/// <summary>
	/// Returns nothing here, while the UIToolkit version returns the UIAnimation it starts; in this
	/// stub the tween is only handed to UIRunner.
	/// </summary>
	public void positionTo(float duration, Vector3 target, Func<float, float> easing)
	{
		positionFromTo(duration, position, target, easing);
	}

	public void positionFromTo(float duration, Vector3 from, Vector3 to, Func<float, float> easing)
	{
		position = from;
		UIRunner.tween(this, false, duration, from, to, easing);
	}
}
