// Stand-in for 2D Toolkit: sprites (name, colour), text meshes, the sprite animator with clips the host adds,
// UI items fired by the OnClick message, the UI manager, progress bar, scrollable area and scrollbar values.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public string spriteName { get; private set; }

	/// <summary>Shows the named sprite; false for an empty name.</summary>
	public bool SetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return false;
		this.spriteName = spriteName;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = "";
}

/// <summary>A clip: its name, and how long one run of it lasts in seconds (looping clips never complete).</summary>
public class tk2dSpriteAnimationClip
{
	public string name;
	public float length = 1f;
	public bool loop;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clips that Play looks up by name (the host adds them).</summary>
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip current;
	float time;

	public void Play(string name)
	{
		current = clips.Find(c => c.name == name);
		time = 0f;
		if (current == null) Debug.LogWarning("tk2dSpriteAnimator: no clip named " + name);
	}

	public void Stop() { current = null; }

	public void Update()
	{
		if (current == null || current.loop) return;
		time += Time.deltaTime;
		if (time < current.length) return;
		tk2dSpriteAnimationClip done = current;
		current = null;
		if (AnimationCompleted != null) AnimationCompleted(this, done);
	}
}

/// <summary>Receives the OnClick message for tk2dUIItem (whose event takes the name OnClick).</summary>
public abstract class tk2dUIItemInput : MonoBehaviour
{
	public void OnClick() { ((tk2dUIItem)this).Click(); }
}

public class tk2dUIItem : tk2dUIItemInput
{
	public new event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;

	/// <summary>Raises the click events unless the UI manager's input is switched off.</summary>
	internal void Click()
	{
		if (tk2dUIManager.Instance != null && !tk2dUIManager.Instance.enabled) return;
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
	}
}

public class tk2dUIManager : MonoBehaviour
{
	public static tk2dUIManager Instance { get; private set; }
	public void Awake() { Instance = this; }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float percent;
	public float Value { get { return percent; } set { percent = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	float percent;
	public float Value { get { return percent; } set { percent = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public event Action<tk2dUIScrollbar> OnScroll;
	float percent;

	/// <summary>Scroll position 0..1; a change raises OnScroll.</summary>
	public float Value
	{
		get { return percent; }
		set
		{
			float v = value < 0f ? 0f : value > 1f ? 1f : value;
			if (v == percent) return;
			percent = v;
			if (OnScroll != null) OnScroll(this);
		}
	}
}
