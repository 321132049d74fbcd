// Replacement for the NGUI UI toolkit, written for this project from the game's own calls:
// widgets (values only, nothing is drawn), BetterList, NGUITools, Localization, ActiveAnimation.
using UnityEngine;
using System.Collections.Generic;

public class UIWidget : MonoBehaviour {
	public int depth;
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	UIPanel mPanel;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public UIPanel panel { get { if (mPanel == null) ParentHasChanged(); return mPanel; } }

	/// <summary>
	/// Finds the panel above the widget again after it was moved to another parent.
	/// </summary>
	public void ParentHasChanged() {
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
	}
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UITexture : UIWidget {
}

public class UIPanel : MonoBehaviour {
}

/// <summary>
/// A list that keeps its buffer: Clear only resets the size, Release drops the buffer.
/// </summary>
public class BetterList<T> {
	public T[] buffer;
	public int size;

	public T this[int i] {
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item) {
		if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 8 : size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item) {
		for (int i = 0; i < size; i++) {
			if (EqualityComparer<T>.Default.Equals(buffer[i], item)) {
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveAt(int index) {
		if (index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear() { size = 0; }

	public void Release() { size = 0; buffer = null; }
}

public static class NGUITools {
	/// <summary>
	/// Clones prefab (or any live object) under parent, keeping the prefab's local transform.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform, p = prefab.transform;
		Vector3 pos = p.localPosition, scale = p.localScale;
		Quaternion rot = p.localRotation;
		if (parent != null) t.parent = parent.transform;
		t.localPosition = pos;
		t.localRotation = rot;
		t.localScale = scale;
		return go;
	}

	public static GameObject GetRoot(GameObject go) {
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static T FindInParents<T>(GameObject go) where T : Component {
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform t) where T : Component {
		for (; t != null; t = t.parent) {
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}

/// <summary>
/// Setting language loads the Resources text file of that name ("key = value" lines) and sends
/// OnLocalize to the scripts of every active object.
/// </summary>
public static class Localization {
	static Dictionary<string, string> mDict = new Dictionary<string, string>();
	static string mLanguage;

	public static string language {
		get { return mLanguage; }
		set {
			mLanguage = value;
			mDict.Clear();
			TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (asset != null) {
				foreach (string line in asset.text.Split('\n')) {
					int i = line.IndexOf('=');
					if (i > 0) mDict[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
				}
			}
			foreach (GameObject go in new List<GameObject>(Host.Objects)) {
				if (go != null && go.activeInHierarchy) go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public static string Get(string key) {
		string value;
		return key != null && mDict.TryGetValue(key, out value) ? value : key;
	}
}

namespace AnimationOrTween {
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public static class ActiveAnimation {
	public static void Play(Animation anim, AnimationOrTween.Direction playDirection) {
		if (anim != null) anim.Play();
	}
}
