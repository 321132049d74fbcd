// Replacement for the NGUI UI toolkit, written for this project from the game's own calls:
// the drag and drop base that the game's DragDropItem overrides.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour {
	public Transform reparentTarget;
}

/// <summary>
/// Follows the touch that pressed it: drag start, each move and drag end go through the virtuals
/// below. Resetting mTouch, mPressed or mDragging drops the drag.
/// </summary>
public class UIDragDropItem : MonoBehaviour {
	protected Transform mTrans;
	protected Transform mParent;
	protected UICamera.MouseOrTouch mTouch;
	protected bool mPressed;
	protected bool mDragging;

	protected virtual void Start() {
		mTrans = transform;
	}

	protected virtual void Update() {
	}

	protected virtual void OnPress(bool isPressed) {
		if (!isPressed) { mPressed = false; return; }
		if (!enabled) return;
		mTrans = transform;
		mTouch = UICamera.currentTouch;
		mPressed = true;
	}

	protected virtual void OnDragStart() {
		if (!enabled || !mPressed || mTouch != UICamera.currentTouch) return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta) {
		if (!mDragging || mTouch != UICamera.currentTouch) return;
		OnDragDropMove(delta);
	}

	protected virtual void OnDragEnd() {
		if (!mDragging || mTouch != UICamera.currentTouch) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>
	/// Records the parent and switches the collider off so the touch sees what lies under the item.
	/// </summary>
	protected virtual void OnDragDropStart() {
		mParent = mTrans.parent;
		Collider2D c = GetComponent<Collider2D>();
		if (c != null) c.enabled = false;
	}

	/// <summary>
	/// Moves the item by the touch's pixel delta, through the UI camera.
	/// </summary>
	protected virtual void OnDragDropMove(Vector2 delta) {
		Camera cam = UICamera.currentCamera;
		mTrans.position += cam.ScreenToWorldPoint(delta) - cam.ScreenToWorldPoint(Vector2.zero);
	}

	/// <summary>
	/// Switches the collider back on and reparents onto the container found from the surface (its
	/// reparentTarget if set), or back to mParent, then ends the drop.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface) {
		Collider2D c = GetComponent<Collider2D>();
		if (c != null) c.enabled = true;
		UIDragDropContainer container = NGUITools.FindInParents<UIDragDropContainer>(surface);
		Transform p = mParent;
		if (container != null) p = container.reparentTarget != null ? container.reparentTarget : container.transform;
		mTrans.parent = p;
		mParent = p;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() {
	}
}
