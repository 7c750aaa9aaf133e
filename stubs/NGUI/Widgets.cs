// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UILabel, UIProgressBar) and UIEventListener:
// they hold what the scripts set; the listener turns OnClick / OnPress messages into its delegates.
using UnityEngine;

public abstract class UIRect : MonoBehaviour { }

public class UIWidget : UIRect
{
	Color mColor = Color.white;
	/// <summary>Tint of the widget; its alpha is the widget's alpha.</summary>
	public Color color { get { return mColor; } set { mColor = value; } }
}

public class UIBasicSprite : UIWidget
{
	public bool applyGradient { get; set; }
	public Color gradientTop { get; set; } = Color.white;
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
	public int fontSize { get; set; } = 16;
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;
	float mValue = 1f;
	/// <summary>Fill of the bar, kept within 0..1.</summary>
	public float value { get { return mValue; } set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public void OnClick() { if (onClick != null) onClick(gameObject); }
	public void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}
