// Stand-in for the UIToolkit UI library: sprites (blank placeholders of one fixed size, the art is
// missing), buttons and toggle buttons. Touches reach them through UIRunner.
using System;
using UnityEngine;

public class UISprite : UIElement
{
	internal string imageName;

	internal UISprite(UIToolkit kit, string imageName, float x, float y, float depth)
		: base(kit, new Vector3(x, -y, depth), new Vector2(128, 64))
	{
		this.imageName = imageName;
	}

	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector3 eulerAngles { get; set; }

	public void alphaTo(float duration, float alpha, Func<float, float> easing)
	{
		alphaFromTo(duration, this.alpha, alpha, easing);
	}

	public void alphaFromTo(float duration, float from, float to, Func<float, float> easing)
	{
		alpha = from;
		UIRunner.tween(this, true, duration, new Vector3(from, 0, 0), new Vector3(to, 0, 0), easing);
	}

	// Touch hooks, used by UIRunner: only buttons and toggles take touches.
	internal virtual bool touchable { get { return false; } }
	internal virtual UIEdgeOffsets touchOffsets(bool highlighted) { return default(UIEdgeOffsets); }
	internal virtual void touchDown() { }
	internal virtual void touchUpInside() { }
}

public class UIButton : UISprite
{
	public bool disabled;
	public UIEdgeOffsets normalTouchOffsets;
	UIEdgeOffsets? _highlighted;

	public event Action<UIButton> onTouchDown;
	public event Action<UIButton> onTouchUpInside;

	UIButton(UIToolkit kit, string normal, int x, int y, int depth) : base(kit, normal, x, y, depth) { }

	/// <summary>
	/// The highlighted image is ignored here, whereas UIToolkit shows it while the button is held
	/// down.
	/// </summary>
	public static UIButton create(UIToolkit kit, string normal, string highlighted, int x = 0, int y = 0, int depth = 0)
	{
		return new UIButton(kit, normal, x, y, depth);
	}

	public UIEdgeOffsets highlightedTouchOffsets
	{
		set { _highlighted = value; }
	}

	internal override bool touchable { get { return !disabled; } }

	internal override UIEdgeOffsets touchOffsets(bool highlighted)
	{
		return highlighted && _highlighted.HasValue ? _highlighted.Value : normalTouchOffsets;
	}

	internal override void touchDown()
	{
		onTouchDown?.Invoke(this);
	}

	internal override void touchUpInside()
	{
		onTouchUpInside?.Invoke(this);
	}
}

public class UIToggleButton : UISprite
{
	// Setting it does not raise onToggle; a touch does.
	public bool selected;

	public event Action<UIToggleButton, bool> onToggle;

	UIToggleButton(UIToolkit kit, string normal) : base(kit, normal, 0, 0, 0) { }

	/// <summary>
	/// The selected and highlighted images are ignored here, whereas UIToolkit switches to them
	/// when the toggle is selected or pressed.
	/// </summary>
	public static UIToggleButton create(UIToolkit kit, string normal, string selected, string highlighted)
	{
		return new UIToggleButton(kit, normal);
	}

	internal override bool touchable { get { return true; } }

	internal override void touchUpInside()
	{
		selected = !selected;
		onToggle?.Invoke(this, selected);
	}
}
