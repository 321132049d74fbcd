/*
 * Scrolls two strips of item slots downward with looping position tweens, and fills the slots with
 * random trash from CacheManager. Old items go back to the pool before each refill. StartTweens
 * staggers the strips, and whenever a tween finishes, ResetTween restarts it from the top and
 * refills that strip. Messenger events change the durations, item density and pause state, restart
 * the column or clear items. OnDisable removes every listener that OnEnable registers and returns
 * all items to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class ColumnController : MonoBehaviour {
	public GameObject FirstPart, SecondPart;
	
	public int numberOfCollumn = 1;
	public int randomRange = 8;

	TweenPosition firstTween,  secondTween;
	float duration, count = 2.0f, startX, startY, heithOfBlocks;
	int countOfSprite = 11, sizeSpriteX = 256;
	Vector3 startPos, endPos, startScale = Vector3.one;
	float speedError;
	IEnumerator returnSpeedRoutine;

	void OnEnable() {
		Messenger.AddListener<float>("SpeedUp", ChangeSpeed);
		Messenger.AddListener<int>("RandomChange", RandomChange);
		Messenger.AddListener("ReloadScene", ReloadScene);
		Messenger.AddListener<float>("ErrorSpeed", ChangeSpeedError);	
		Messenger.AddListener("GameOver", CleanItemInRoot);	
		Messenger.AddListener("StateGameChange", PauseCollumn);	
		
		
		StartCollumn();
		DeleteStuckItems();
	}

	void OnDisable() {
		Messenger.RemoveListener<float>("SpeedUp", ChangeSpeed);
		Messenger.RemoveListener<int>("RandomChange", RandomChange);
		Messenger.RemoveListener("ReloadScene", ReloadScene);
		Messenger.RemoveListener<float>("ErrorSpeed", ChangeSpeedError);	
		Messenger.RemoveListener("GameOver", CleanItemInRoot);
		Messenger.RemoveListener("StateGameChange", PauseCollumn);	
		CleanTweens();
	}

	void StartCollumn() {
		firstTween =  FirstPart.GetComponent<TweenPosition>();
		secondTween = SecondPart.GetComponent<TweenPosition>();
		
		duration = GameSettings.Instance.levelConfig[0].speed;
		randomRange = GameSettings.Instance.levelConfig[0].quantity;
		
		StartTweens();
	}
	void PauseCollumn() {
		// States other than Pause and Play leave the tweens as they are.
		if(GameController.Instance.currentStateGame == GameState.Pause) {
			firstTween.enabled = false;
			secondTween.enabled = false;
		} else if (GameController.Instance.currentStateGame == GameState.Play) {
			firstTween.enabled = true;
			secondTween.enabled = true;
		}
	}
	
	void StartTweens() {
		// With heithOfBlocks 256 * 11 = 2816 and startX, startY at 0, the first strip moves from
		// -2816 to -5632 in half the duration. The second moves from 0 to -5632 in the full
		// duration, so both move at the same speed, one strip height apart.
		heithOfBlocks = sizeSpriteX * countOfSprite;
		startPos = new Vector3(startX, startY - heithOfBlocks); endPos = new Vector3(startX, startY - heithOfBlocks * count);
		
		secondTween.enabled = false;
		secondTween.transform.localPosition = Vector3.zero;
		duration *= 0.5f;
		
		DestroyAllChild(FirstPart);
		DestroyAllChild(SecondPart);
		
		GenerateNewItems(SecondPart);
		
		StartTween(firstTween);

		// startPos points to the top before the second tween starts. When the first tween
		// finishes, ResetTween therefore restarts it from 0 over the full duration, just like the
		// second.
		startPos = new Vector3(startX, startY); 
		duration *= 2.0f;
		StartTween(secondTween);
		
		ChangeSpeed(duration);
	}
	void StartTween(TweenPosition target) {
		target.enabled = false;
		target.from = startPos; target.to = endPos; target.duration = duration;
		target.ResetToBeginning();
		target.enabled = true;
		target.ignoreTimeScale = false;
		target.AddOnFinished(ResetTween);
	}
	
	void ResetTween () {
		// UITweener.current is the tween whose finish callback is running, so only that strip is
		// restarted and refilled.
		StartTween(UITweener.current.GetComponent<TweenPosition>());
		GenerateNewItems(UITweener.current.gameObject);
	}

	void GenerateNewItems(GameObject parrentObject) {
		DestroyAllChild(parrentObject);
		
		TrashItem tutorialItem = null;
		for(int i = 0; i < parrentObject.transform.childCount; i++) {
			// The int overload of Random.Range leaves out its upper bound, so with randomRange 8
			// the roll is 1 to 7 and each slot gets an item with a 1 in 7 chance.
			if(UnityEngine.Random.Range(1, randomRange) == 1) {
				Transform item = CacheManager.Instance.NextItem();
				item.parent = parrentObject.transform.GetChild(i); 
				item.localScale = startScale;
				item.localPosition = Vector3.zero;
				item.GetChild(0).Rotate(0, 0, UnityEngine.Random.Range(0, 360));
				
				TrashItem itemScript = item.GetComponent<TrashItem>();
				if(GameSettings.Instance.IsPlayLearnToPlay && itemScript.TypeOfTrash != TrashType.Heap && itemScript.TypeOfTrash != TrashType.Toxic) {
					// Only the last ordinary item of the strip is kept for learn-to-play, which
					// starts once after the loop; heap and toxic tutorials start for every
					// matching item.
					tutorialItem = itemScript;
				} else if(GameSettings.Instance.IsPlayHeapTutorial && itemScript.TypeOfTrash == TrashType.Heap) {
					TutorialController.Instance.HeapTutorial(itemScript);
				} else if(GameSettings.Instance.IsPlayToxicTutorial && itemScript.TypeOfTrash == TrashType.Toxic) {
					TutorialController.Instance.ToxicTutorial(itemScript);
				}
			}
		}
		
		if(GameSettings.Instance.IsPlayLearnToPlay) {
			if(tutorialItem != null) {
				TutorialController.Instance.LearnToPlayTutorial(tutorialItem);
			}
		}
	}
	
	void DestroyAllChild(GameObject parrentObject) {
		TrashItem[] itemTrash =  parrentObject.GetComponentsInChildren<TrashItem>(true);
		for(int i = 0; i < itemTrash.Length; i++) {
			CacheManager.Instance.AddItem(itemTrash[i].gameObject);
		}
	}
	
	public void NextTrashItemForTutorial (TrashItem target) {
		List<TrashItem> items = new List<TrashItem>(Array.FindAll<TrashItem>(transform.GetComponentsInChildren<TrashItem>(), 
		                                                                p => p.CurrentState == ItemState.Idle && p.transform.position.y > 1.0f));
		if(items.Count > 0) {
			items.Sort(delegate(TrashItem a, TrashItem b) { return a.transform.position.y.CompareTo(b.transform.position.y); });
			
			if(GameSettings.Instance.IsPlayLearnToPlay) {
				List<TrashItem> normalItems = items.FindAll(p => p.TypeOfTrash != TrashType.Toxic && p.TypeOfTrash != TrashType.Heap);
				if(normalItems.Count > 0) {
					TutorialController.Instance.LearnToPlayTutorial(normalItems[0]);
				}
			} else if(GameSettings.Instance.IsPlayHeapTutorial && target.TypeOfTrash == TrashType.Heap) {
				TrashItem heapItem = items.Find(p => p.TypeOfTrash == TrashType.Heap);
				if(heapItem != null) {
					TutorialController.Instance.HeapTutorial(heapItem);
				}
			} else if(GameSettings.Instance.IsPlayToxicTutorial && target.TypeOfTrash == TrashType.Toxic) {
				TrashItem toxicItem = items.Find(p => p.TypeOfTrash == TrashType.Toxic);
				if(toxicItem != null) {
					TutorialController.Instance.ToxicTutorial(toxicItem);
				}
			}
		}
	}
	
	void ChangeSpeed(float value) {
		int stepSpeed = GameSettings.Instance.stepSpeed;
		// The float overload includes both ends, so a value of 10 with stepSpeed 2 gives a
		// duration from 8 to 13, plus any active speedError.
		float newSpeed = UnityEngine.Random.Range(value - stepSpeed, value + stepSpeed + 1) + speedError;
		// Equal whole-second durations mean both strips run full-length legs; otherwise the first
		// is still on its half-length opening leg and gets half.
		if((int)firstTween.duration == (int)secondTween.duration) {
			firstTween.duration = secondTween.duration = newSpeed;
		} else {
			firstTween.duration = newSpeed * 0.5f;
			secondTween.duration = newSpeed;
		}
		
		duration = newSpeed;
	}
	
	void ChangeSpeedError(float value) {
		// Only one slowdown runs at a time; ErrorSpeed events are ignored until speedError is back
		// to 0.
		if(speedError == 0) {
			speedError = value;
			ChangeSpeedColumn(duration + speedError);
			returnSpeedRoutine = ReturnSpeed();
			StartCoroutine(returnSpeedRoutine);
		}
	}
	
	void ChangeSpeedColumn(float value) {
		if((int)firstTween.duration == (int)secondTween.duration) {
			firstTween.duration = secondTween.duration = value;
		} else {
			firstTween.duration = value * 0.5f;
			secondTween.duration = value;
		}
		
		duration = value;
		
	}
	
	IEnumerator ReturnSpeed() {
		// A value of 3 adds 3 to the duration, then takes 1 off each second for three seconds.
		while(speedError > 0) {
			yield return new WaitForSeconds(1);
			speedError--;
			ChangeSpeedColumn(duration = duration - 1.0f);
		}
	}

	void RandomChange(int i) {
		randomRange = i;
	}
	
	void ReloadScene() {
		CleanTweens();
		StartCollumn();
	}

	void DeleteStuckItems() {
		if(transform.childCount > 1) {
			// The first two children stay in place. Returning a child re-parents it away, so the
			// loop walks backwards to keep the remaining indices valid.
			for (int i = transform.childCount - 1; i >= 2; i--) {
				if(transform.GetChild(i).GetComponent<TrashItem>() != null) {
					transform.GetChild(i).GetComponent<DragDropItem>().enabled = false;
				}
				
				CacheManager.Instance.AddItem(transform.GetChild(i).gameObject);
			}
		}
	}

	void CleanTweens() {
		firstTween.enabled = false;
		secondTween.enabled = false;

		DestroyAllChild(FirstPart);
		DestroyAllChild(SecondPart);
		
		if(returnSpeedRoutine != null) {
			StopCoroutine(returnSpeedRoutine);
			returnSpeedRoutine = null;
		}
		speedError = 0;
	}
	
	void CleanItemInRoot() {
		if(transform.childCount == 3 && transform.GetChild(2).GetComponent<TrashItem>() != null) {
			CacheManager.Instance.AddItem(transform.GetChild(2).gameObject);
		}
	}
}
