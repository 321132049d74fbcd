using UnityEngine;

/// <summary>
/// Base of the game's popups. PopupStack opens and closes them; each popup closes itself through
/// PopupStack.Instance.ClosePopup.
/// </summary>
public class Popup : MonoBehaviour {
}
