// Stand-in for the UIToolkit UI library: layouts (absolute, horizontal, vertical and the scrollable
// horizontal one that MyScrollableHorizontalLayout extends). Children move with their layout and
// hide with it.
using System.Collections.Generic;
using UnityEngine;

public class UILayout : UIElement
{
	internal List<UISprite> _children = new List<UISprite>();
	internal int _spacing;

	internal UILayout(int spacing) : base(null, Vector3.zero, Vector2.zero)
	{
		_spacing = spacing;
	}

	public void addChild(params UISprite[] children)
	{
		foreach (UISprite c in children)
		{
			if (kit is null)
				kit = c.kit;
			c.parentUIObject = this;
			_children.Add(c);
		}
		layoutChildren();
	}

	// Absolute layouts leave their children where they are.
	public virtual void layoutChildren()
	{
	}

	// Children one after the other with the spacing, from the layout's position.
	internal void stack(float start, bool horizontal)
	{
		foreach (UISprite c in _children)
		{
			c._local = horizontal ? new Vector3(start, 0, c._local.z) : new Vector3(0, -start, c._local.z);
			start += (horizontal ? c.width : c.height) + _spacing;
		}
	}

	internal override bool owns(UIElement e)
	{
		return base.owns(e) || _children.Contains(e as UISprite);
	}

	public override Vector3 scale
	{
		set
		{
			base.scale = value;
			foreach (UISprite c in _children)
				c.scale = value;
			layoutChildren();
		}
	}

	// The size set with setSize, else the extent of the children.
	public override float width { get { return _size.x > 0 ? base.width : extent(true); } }

	public override float height { get { return _size.y > 0 ? base.height : extent(false); } }

	float extent(bool horizontal)
	{
		Vector3 p = position;
		float m = 0;
		foreach (UISprite c in _children)
			m = Mathf.Max(m, horizontal ? c.position.x + c.width - p.x : p.y - c.position.y + c.height);
		return m;
	}
}

public class UIAbsoluteLayout : UILayout
{
	public UIAbsoluteLayout() : base(0) { }
}

public class UIHorizontalLayout : UILayout
{
	public UIHorizontalLayout(int spacing) : base(spacing) { }

	public override void layoutChildren() { stack(0, true); }
}

public class UIVerticalLayout : UILayout
{
	public UIVerticalLayout(int spacing) : base(spacing) { }

	public override void layoutChildren() { stack(0, false); }
}

public class UIScrollableHorizontalLayout : UILayout
{
	protected const float TOUCH_MAX_DELTA_FOR_ACTIVATION = 10;
	protected float _deltaTouch;
	protected Touch _lastTouch;
	protected UISprite _activeTouchable;
	protected float _scrollPosition;
	protected bool _isDraggingPastExtents;
	protected Queue<float> _velocities = new Queue<float>();

	public UIScrollableHorizontalLayout(int spacing) : base(spacing) { }

	protected float _contentWidth
	{
		get
		{
			float w = 0;
			foreach (UISprite c in _children)
				w += c.width + _spacing;
			return _children.Count > 0 ? w - _spacing : 0;
		}
	}

	// In bounds, _scrollPosition runs from 0 down to _minEdgeInset.x.
	protected Vector2 _minEdgeInset { get { return new Vector2(Mathf.Min(0, width - _contentWidth), 0); } }

	public override void layoutChildren() { stack(_scrollPosition, true); }

	public virtual void onTouchMoved(Touch touch, Vector2 touchPos)
	{
	}

	internal void touchBegan(UISprite child)
	{
		_deltaTouch = 0;
		_velocities.Clear();
		_activeTouchable = _children.Contains(child) ? child : null;
	}

	// On release the content springs back inside its extents; true when the child is still active.
	internal bool touchEnded(UISprite child)
	{
		if (_isDraggingPastExtents)
		{
			_scrollPosition = Mathf.Clamp(_scrollPosition, _minEdgeInset.x, 0);
			_isDraggingPastExtents = false;
			layoutChildren();
		}
		return child != null && _activeTouchable == child;
	}
}
