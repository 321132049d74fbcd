// Replacement for the NGUI UI toolkit, written for this project from the game's own calls:
// event lists, and the touch input the host drives.
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A call made from a callback, or from a target and a method name (private included). The public
/// fields are what the engine's Instantiate copies, so a clone calls its own target.
/// </summary>
[System.Serializable]
public class EventDelegate {
	public delegate void Callback();

	[System.Serializable]
	public class Parameter {
		public Object obj;
		public string field;

		public Parameter() {}
		public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters = new Parameter[0];
	public bool oneShot;
	Callback mCallback;
	MethodInfo mMethod;

	public EventDelegate() {}

	public EventDelegate(Callback call) {
		mCallback = call;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null) { target = mb; methodName = call.Method.Name; }
	}

	public EventDelegate(MonoBehaviour target, string methodName) {
		this.target = target;
		this.methodName = methodName;
		MethodInfo m = Method;
		parameters = new Parameter[m != null ? m.GetParameters().Length : 0];
	}

	MethodInfo Method {
		get {
			if (mMethod == null && target != null && !string.IsNullOrEmpty(methodName)) {
				for (System.Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == methodName) { mMethod = m; break; }
					}
				}
			}
			return mMethod;
		}
	}

	/// <summary>
	/// A destroyed target is skipped.
	/// </summary>
	public bool Execute() {
		if (mCallback != null && !(mCallback.Target is MonoBehaviour)) { mCallback(); return true; }
		if (target == null) return false;
		if (mCallback != null) { mCallback(); return true; }
		MethodInfo m = Method;
		if (m == null) return false;
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = parameters[i] != null ? parameters[i].obj : null;
		m.Invoke(target, args);
		return true;
	}

	bool Same(EventDelegate o) {
		if (mCallback != null && mCallback.Equals(o.mCallback)) return true;
		return (object)target != null && (object)target == (object)o.target && methodName == o.methodName;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		return Add(list, new EventDelegate(callback), false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		return Add(list, new EventDelegate(callback), oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev) {
		return Add(list, ev, ev.oneShot);
	}

	/// <summary>
	/// Adds once: a delegate already in the list for the same call is kept instead.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot) {
		foreach (EventDelegate d in list) if (d.Same(ev)) return d;
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}

	/// <summary>
	/// Runs the list in order, dropping the one-shot delegates. Callbacks may change the list.
	/// </summary>
	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate d = list[i];
			if (d != null) d.Execute();
			if (i < list.Count && list[i] == d && (d == null || d.oneShot)) list.RemoveAt(i);
			else ++i;
		}
	}
}

/// <summary>
/// Touch input. Put it on the camera object (its Awake makes that camera currentCamera); the host
/// calls Press, Move and Release with screen pixels, one touch at a time (id 0).
/// </summary>
public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 pos, delta, totalDelta;
		public GameObject pressed;
		public bool dragStarted;
	}

	public static Camera currentCamera;
	/// <summary>0 while a touch event is sent, -100 otherwise.</summary>
	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch;
	/// <summary>The object under the touch when it was released.</summary>
	public static GameObject hoveredObject;
	static MouseOrTouch mTouch = new MouseOrTouch();
	static bool mDown;

	void Awake() {
		currentCamera = GetComponent<Camera>();
	}

	public static MouseOrTouch GetTouch(int id) {
		return mTouch;
	}

	/// <summary>
	/// The topmost enabled collider under the pixel: highest depth of the widget on its object or
	/// the nearest parent widget; on a tie, the one deeper in the hierarchy.
	/// </summary>
	public static GameObject Raycast(Vector2 pixels) {
		if (currentCamera == null) return null;
		GameObject best = null;
		int bestDepth = 0, bestLevel = 0;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(currentCamera.ScreenToWorldPoint(pixels), Vector2.zero)) {
			Collider2D c = hit.collider;
			if (c == null || !c.enabled) continue;
			UIWidget w = NGUITools.FindInParents<UIWidget>(c.gameObject);
			int depth = w != null ? w.depth : int.MinValue, level = 0;
			for (Transform t = c.transform; t.parent != null; t = t.parent) level++;
			if (best == null || depth > bestDepth || (depth == bestDepth && level > bestLevel)) {
				best = c.gameObject;
				bestDepth = depth;
				bestLevel = level;
			}
		}
		return best;
	}

	public static void Press(Vector2 pixels) {
		mTouch = new MouseOrTouch();
		mTouch.pos = pixels;
		mDown = true;
		mTouch.pressed = Raycast(pixels);
		Notify("OnPress", true);
	}

	/// <summary>
	/// The first move that changes the position starts a drag.
	/// </summary>
	public static void Move(Vector2 pixels) {
		if (!mDown || pixels == mTouch.pos) return;
		mTouch.delta = pixels - mTouch.pos;
		mTouch.totalDelta += mTouch.delta;
		mTouch.pos = pixels;
		if (!mTouch.dragStarted) {
			mTouch.dragStarted = true;
			Notify("OnDragStart", null);
		}
		Notify("OnDrag", mTouch.delta);
	}

	public static void Release() {
		if (!mDown) return;
		mDown = false;
		hoveredObject = Raycast(mTouch.pos);
		if (mTouch.dragStarted) Notify("OnDragEnd", null);
		Notify("OnPress", false);
		if (!mTouch.dragStarted) Notify("OnClick", null);
	}

	static void Notify(string message, object arg) {
		GameObject go = mTouch.pressed;
		if (go == null || !go.activeInHierarchy) return;
		currentTouchID = 0;
		currentTouch = mTouch;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		currentTouchID = -100;
		currentTouch = null;
	}
}

/// <summary>
/// onClick runs on a tap; onRelease runs when the touch that pressed the object lifts (after a
/// drag too), which is how a swipe on a slot reaches it.
/// </summary>
public class UIEventTrigger : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool pressed) {
		if (!pressed && enabled) EventDelegate.Execute(onRelease);
	}

	void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// Scales tweenTarget up by pressed while the touch is down.
/// </summary>
public class UIButtonScale : MonoBehaviour {
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	Transform mScaled;

	void OnPress(bool isPressed) {
		if (!enabled) return;
		if (tweenTarget == null) tweenTarget = transform;
		if (mScaled != tweenTarget) { mScaled = tweenTarget; mScale = tweenTarget.localScale; }
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
	}
}

public class UIToggle : MonoBehaviour {
	public bool value;

	void OnClick() {
		if (enabled) value = !value;
	}
}
