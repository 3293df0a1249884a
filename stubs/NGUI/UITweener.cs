// Stand-in for NGUI: tweens run in Update over the engine's frames from `from` to `to` in `duration` after `delay`,
// then call onFinished and callWhenFinished on eventReceiver (UITweener, TweenPosition/Scale/Alpha/Color/Rotation, UIPlayTween).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	/// <summary>
	/// Only Once exists here; NGUI's UITweener also has Loop and PingPong.
	/// </summary>
	public enum Style { Once }

	public Method method;
	public Style style;
	public float delay, duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;
	bool mStarted;
	float mStartTime, mFactor;
	int mDirection = 1;

	void Update()
	{
		if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
		if (Time.time < mStartTime) return;
		// This always uses scaled Time.deltaTime, unlike NGUI, where ignoreTimeScale is true by
		// default. A timeScale of zero therefore stalls these tweens.
		mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1000f);
		if (duration > 0f && mFactor >= 0f && mFactor <= 1f) { Sample(mFactor); return; }
		Sample(mFactor = Mathf.Clamp01(mFactor));
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
	}

	void Sample(float factor)
	{
		float v = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) v = 1f - MathF.Sin(0.5f * MathF.PI * (1f - v));
		else if (method == Method.EaseOut) v = MathF.Sin(0.5f * MathF.PI * v);
		else if (method == Method.EaseInOut) v -= MathF.Sin(v * 2f * MathF.PI) / (2f * MathF.PI);
		OnUpdate(v);
	}

	protected abstract void OnUpdate(float factor);

	// The widget on this object, if it has one (a placeholder gets none added).
	protected UIWidget widget { get { UIWidget[] w = GetComponents<UIWidget>(); return w.Length > 0 ? w[0] : null; } }

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }
	void Play(int direction) { mDirection = direction; enabled = true; Update(); }

	public void Toggle()
	{
		mDirection = mFactor > 0f ? -mDirection : 1;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0 ? 1f : 0f;
		Sample(mFactor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return comp;
	}
}

// Alpha and colour are the widget's on the same object; without one the tween keeps its own value.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { UIWidget w = widget; return w != null ? w.alpha : mAlpha; }
		set { UIWidget w = widget; if (w != null) w.alpha = value; else mAlpha = value; }
	}

	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	Color mColor = Color.white;

	Color value
	{
		get { UIWidget w = widget; return w != null ? w.color : mColor; }
		set { UIWidget w = widget; if (w != null) w.color = value; else mColor = value; }
	}

	protected override void OnUpdate(float f) { value = Color.Lerp(from, to, f); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		return comp;
	}
}

// The prefab's tweens are not written: a play of this object's tweens ends at once, at its first frame.
public class UIPlayTween : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void Update()
	{
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}
