/*
 * Shows a combo's name and score. On the "UnderGameOver" event it moves both labels and the circle
 * texture back to their local origin and hides itself.
 */
using UnityEngine;

public class ComboStaff : MonoBehaviour {
	public UILabel comboName;
	public UILabel comboScore;
	
	public UITexture circleCombo;
	
	void OnEnable() {
		Messenger.AddListener("UnderGameOver", ResetPosition);
	}
	
	void OnDisable() {
		Messenger.RemoveListener("UnderGameOver", ResetPosition);
	}
	
	public void UpdateLabels(string name, string combo) {
		comboName.text = name;
		comboScore.text = combo;
	}
	
	public void ResetPosition() {
		comboName.transform.localPosition = Vector3.zero;
		comboScore.transform.localPosition = Vector3.zero;
		circleCombo.transform.localPosition = Vector3.zero;
			
		gameObject.SetActive(false);
	}
}
