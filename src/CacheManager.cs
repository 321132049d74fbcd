/*
 * Keeps one pool of inactive copies of a single prefab, built in Awake under the pool's own
 * object. Other scripts take items with NextItem and give them back with AddItem. Items handed out
 * are turned on again at the local origin. Items given back lose their position and scale tweens,
 * are re-parented under the pool and switched off.
 */
using UnityEngine;

public class CacheManager : MonoBehaviour {
	
	public GameObject prefabGameObject;
	public int sizeListTrashItems = 40;
	public BetterList<GameObject> listTrashItems = new BetterList<GameObject>();
	
	private static CacheManager instance = null;
	public static CacheManager Instance {
		get {
			if(instance == null) {
				// AddComponent runs Awake before this assignment, so the new component registers
				// itself; with no prefab set, its pool starts empty.
				instance = (new GameObject("CacheManager")).AddComponent<CacheManager>();
			}
			return instance;
		}
	}
	
	void Awake() {
        if (instance) {
			// A second copy destroys its whole object, so the first instance and its pool stay in
			// use.
			DestroyImmediate(this.gameObject);
			return;
        }
		instance = this;
	
		GenerateTrashItems();
	}
	
	void GenerateTrashItems() {
		if(prefabGameObject != null) {
			for(int i = 0; i < sizeListTrashItems; i++) {
				GameObject itemObject = NGUITools.AddChild(this.gameObject, prefabGameObject);
				itemObject.SetActive(false);
				listTrashItems.Add(itemObject);	
			}
		}
	}
	
	public Transform NextItem() {
		// Takes the most recently pooled item, so the pool works last in, first out.
		GameObject result = listTrashItems[listTrashItems.size - 1];
		listTrashItems.RemoveAt(listTrashItems.size - 1);
		
		result.GetComponent<TrashItem>().RegenerateItem();	
		result.SetActive(true);
		result.transform.localPosition = Vector3.zero;
		return result.transform;
	}
	
	public void AddItem(GameObject target) {
		// The true argument includes inactive objects, and target itself when it carries a
		// TrashItem.
		TrashItem[] items = target.GetComponentsInChildren<TrashItem>(true);
		for(int i = 0; i < items.Length; i++) {
			items[i].CurrentState = ItemState.InCache;
			listTrashItems.Add(ResetItemSetting(items[i].transform));
			items[i].gameObject.SetActive(false);
		}
	}
	
	GameObject ResetItemSetting(Transform target) {
		TweenPosition tp = target.GetComponent<TweenPosition>();
		if(tp != null) {
			tp.enabled = false;
			// Disabling first stops the tween for the rest of this frame, since Destroy only
			// removes it at the end of the frame.
			Destroy(tp);
		}
		
		TweenScale ts = target.GetComponent<TweenScale>();
		if(ts != null) {
			ts.enabled = false;
			Destroy(ts);
		}
		
		target.parent = this.transform;
		target.localPosition = Vector3.zero;
		target.localScale = Vector3.one;
		
		TrashItem item = target.GetComponent<TrashItem>();
		if(item != null) {
			item.itemCollider.enabled = true;
			item.dragDropItem.enabled = true;
			item.spriteObject.transform.localScale = Vector3.one;
		}

		return target.gameObject;
	}
}
