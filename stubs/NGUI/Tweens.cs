// Replacement for the NGUI UI toolkit, written for this project from the game's own calls:
// tweens, driven by the engine's Update.
using UnityEngine;
using System.Collections.Generic;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	/// <summary>
	/// The tween whose onFinished is running.
	/// </summary>
	public static UITweener current;

	public Style style = Style.Once;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDir = 1f;

	/// <summary>
	/// A finished Once tween disables itself, then runs onFinished, which drops its one-shot
	/// delegates.
	/// </summary>
	void Update() {
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		// This stub's progress is linear from the first frame. NGUI's tweener first waits out its
		// delay, then maps the factor through its animation curve and easing method.
		mFactor += (duration > 0f ? dt / duration : 1f) * mDir;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = 1f; }
		}
		mFactor = Mathf.Clamp01(mFactor);
		if (style == Style.Once && mFactor >= 1f) {
			OnUpdate(1f);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		} else {
			OnUpdate(mFactor);
		}
	}

	protected abstract void OnUpdate(float factor);

	public void AddOnFinished(EventDelegate.Callback callback) {
		EventDelegate.Add(onFinished, callback);
	}

	public void AddOnFinished(EventDelegate del) {
		EventDelegate.Add(onFinished, del);
	}

	public void ResetToBeginning() {
		mFactor = 0f;
		mDir = 1f;
		OnUpdate(0f);
	}

	/// <summary>
	/// Reuses the tween on the object or adds one, and restarts it.
	/// </summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new() {
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		// In this stub, a zero duration still waits for the next Update to reach the end. NGUI's
		// Begin samples the end at once and disables the tween when the duration is zero or less.
		t.duration = duration;
		t.mFactor = 0f;
		t.mDir = 1f;
		t.enabled = true;
		return t;
	}

	protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) {
		return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	public bool worldSpace;

	public Vector3 value {
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float f) { value = Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace) {
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.worldSpace = worldSpace;
		t.from = t.value;
		t.to = pos;
		return t;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float f) { value = Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = t.value;
		t.to = scale;
		return t;
	}
}

/// <summary>
/// Tweens the colour of the widget on the same object.
/// </summary>
public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;
	Color mColor = Color.white;

	public Color value {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; mColor = value; }
	}

	protected override void OnUpdate(float f) {
		value = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor t = Begin<TweenColor>(go, duration);
		t.from = t.value;
		t.to = color;
		return t;
	}
}

/// <summary>
/// Tweens the alpha of the widget on the same object.
/// </summary>
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float value {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : mAlpha; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; mAlpha = value; }
	}

	protected override void OnUpdate(float f) { value = Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		return t;
	}
}
