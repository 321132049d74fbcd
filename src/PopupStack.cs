using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The open popups, last opened on top. Made on first use if the scene holds none.
/// </summary>
public class PopupStack : MonoBehaviour {
	private static PopupStack instance;
	private List<GameObject> popups = new List<GameObject>();

	public static PopupStack Instance {
		get {
			if(instance == null)
				instance = (new GameObject("PopupStack")).AddComponent<PopupStack>();
			return instance;
		}
	}

	/// <summary>
	/// The top popup's object, or null when none is open.
	/// </summary>
	public static GameObject CurrentPopup {
		get {
			if(instance == null || instance.popups.Count == 0)
				return null;
			return instance.popups[instance.popups.Count - 1];
		}
	}

	void Awake() {
		instance = this;
	}

	public void OpenPopup(GameObject popup) {
		popups.Add(popup);
		popup.SetActive(true);
	}

	/// <summary>
	/// Hides the top popup at once (its OnDisable runs now) and destroys it at the end of the frame.
	/// </summary>
	public void ClosePopup() {
		if(popups.Count == 0)
			return;
		GameObject popup = popups[popups.Count - 1];
		popups.RemoveAt(popups.Count - 1);
		if(popup != null) {
			popup.SetActive(false);
			Destroy(popup);
		}
	}
}
