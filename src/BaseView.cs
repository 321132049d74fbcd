using UnityEngine;

/// <summary>
/// Base of the game's views. Showing a view prefills it, and the base prefill tells the view's
/// scripts through the "OnViewEnter" message.
/// </summary>
public class BaseView : MonoBehaviour {
	void OnEnable() {
		PrefillView();
	}

	protected virtual void PrefillView() {
		SendMessage("OnViewEnter", SendMessageOptions.DontRequireReceiver);
	}
}
