/*
 * Drives one trash bin in the sorting game: items that touch its trigger are animated into it,
 * checked against the bin's trash type, and then scored or rejected. Each drop ends in
 * MoveTrashItemInBin, which updates the catch count, capacity display, combo chain and sounds,
 * then hands the item to CacheManager. When the count reaches the capacity from BinItemsManager,
 * the bin pulses red until a tap in OnBinCleanEvent starts the cleaning animation. Toxic bins skip
 * listeners, capacity and scoring, and only play a fail sound. CurrentState == Cleaning blocks new
 * drops and cuts running drop coroutines short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bin : BaseItem{
	public UISprite spriteObject;
	public TrashType trashType;
	public bool ChangeSprite;
	public UILabel labelCapacity;
	public UILabel labelComboName;
	public UILabel labelComboValue;
	public ComboStaff comboStaff;
	public UILabel addScoreLabel;
	public UISprite coverSprite;
	public UISprite capacityBin;
	public UISprite capacityBinBackground;
	public UILabel crocked;
	public GameObject crockedBackground;
	public ItemState stateBinItem = ItemState.Idle;
	public UIEventTrigger binEventtrigger;
	public DragDropItem binDragDropItem;
	public GameObject front;
	public GameObject back;
	public UISprite trace;
	public GameObject traceLigth;
	/// <summary>
	/// Trace colour cached in StartBin, used to restore the trace after pulse and error tints
	/// instead of white.
	/// </summary>
	Color traceColor;
	public Transform trasher_COG;
	Transform scaleObject;
	
	/// <summary>
	/// Number of accepted drops since the last clean; a stacked drop of several items still adds
	/// one.
	/// </summary>
	private int trashItemsCatch;
	private Vector3 oldPosition;
	private bool isFull;
	private bool isPulse = false;
	private float timePulse = 0.15f;
	private Vector3 newScale = new Vector3(1.2f, 1.2f, 1.2f);
	private Vector3 oldScale = Vector3.one;
	/// <summary>
	/// Real time of the last catch, used by CheckCombo to test the combo window of timeCombo
	/// seconds.
	/// </summary>
	private float timeInBin = 0;
	private float timeShowTrashScore = 0.9f;
	private float errorTrashScale = 1.2f;
	private float timeShowTrashError = 0.3f;
	private float timeCombo = 1.75f;
	private int comboCount = 0;
	/// <summary>
	/// Number of combo configs, cached in StartBin; combo counts at or above it show the top combo
	/// tier.
	/// </summary>
	private int lengthComboTypes = 0;
	private Color oldColorCapacityBackground = new Color();
	private Color oldColorCapacityText = new Color();
	
	public int bonusCleanBinPer = 50; //procent mnozhnyk za ochyshchenye korsyn
	/// <summary>
	/// Widget depth an item is put back to after it has been drawn above the bin during the lift
	/// phase.
	/// </summary>
	int firstDepth = 3;
	public Animator animatorBin;
	Animator anim;
	/// <summary>
	/// Set once the extra capacity reaches 99; an unlimited bin hides its counter and never becomes
	/// full or cleanable.
	/// </summary>
	bool isUnlim;

	/// <summary>
	/// Despite its name, this holds the sum of scores shown since the last clean, and it is the
	/// base of the clean bonus.
	/// </summary>
	int countTrashItemInBin;
	Animator animatorCombo;

	/// <summary>
	/// Prefixes the base sprite name with "Bin_"; Awake uses it only when ChangeSprite is set.
	/// </summary>
	protected override string GenerateSpriteName() {
		return "Bin_" + base.GenerateSpriteName ();
	}
	
	private float speed = 1.3f;
	
	float timePulseReturn = 0.2f;
	
	protected void Awake() {
		// Copies the inspector trash type into the base type before anything reads TypeOfTrash.
		typeOfTrash = trashType;
		if(ChangeSprite) {
			spriteObject.spriteName = GenerateSpriteName();
		}
	}

	/// <summary>
	/// Caches the rest position and original colours; it must run before ShowCapacityTrashBin, or a
	/// full bin would cache the red capacity colours as its originals.
	/// </summary>
	void StartBin() {
		if(trashType != TrashType.Toxic) {
			lengthComboTypes = GameSettings.Instance.comboConfigs.Count;
			oldPosition = transform.localPosition;
			traceColor = trace.color;
			oldColorCapacityBackground = capacityBinBackground.color;
			oldColorCapacityText = labelCapacity.color;
		}
	}
	
	void OnEnable() {
		if(trashType != TrashType.Toxic) {
			Messenger.AddListener("ReloadScene", OnreloadScene);
			Messenger.AddListener ("UnderGameOver", DeleteTarget);
			Messenger.AddListener ("GameOver", ResetAnimation);
			StartBin();
			ShowCapacityTrashBin(trashItemsCatch);
			animatorCombo = comboStaff.gameObject.GetComponent<Animator>();
			scaleObject = front.transform.parent;
		}
	}
	
	/// <summary>
	/// Clears counters and stops every tween so the bin is idle and at normal scale the next time
	/// it is enabled.
	/// </summary>
	void OnDisable() {
		if(trashType != TrashType.Toxic) {
			Messenger.RemoveListener("ReloadScene", OnreloadScene);
			Messenger.RemoveListener ("UnderGameOver", DeleteTarget);
			Messenger.RemoveListener ("GameOver", ResetAnimation);
			TrashBinIsClean();
			TrashBinReset();
		}
	}
	
	public void GoItemInBin(GameObject go) {
		EffectDropItemToBin(go);
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		CollideItem(other);
	}
	
	/// <summary>
	/// Stay as well as Enter, so an item released while already overlapping the bin is still taken
	/// in.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		CollideItem(other);
	}

	void CollideItem(Collider2D other) {
		// Ignores slots, other bins, items still being dragged, and anything while the bin is
		// cleaning; `other` must carry a BaseItem.
		if(other.GetComponent<SlotController>() == null && other.GetComponent<Bin>() == null && other.GetComponent<BaseItem>().CurrentState != ItemState.Drag && CurrentState != ItemState.Cleaning) {
			EffectDropItemToBin(other.gameObject);
		}
	}
	
	int SumaScoreAllTrashItems(TrashItem[] trashItems) {
		int sum = 0;
		for(int i = 0; i < trashItems.Length; i++) {
			sum += trashItems[i].configurate.score;
		}
		return sum;
	}
	
	void TrashFailSound(TrashType type) {
		if(type == TrashType.Toxic) {
			GameSoundManager.Instance.PlaySound("Toxic_to_Bin");
		} else if(type == TrashType.Heap) {
			GameSoundManager.Instance.PlaySound("Heap_to_Bin");
		} else {
			GameSoundManager.Instance.PlaySound("Trash_Item_Fail");
		}
	}
	
	public void OnBinCleanEvent() {
		if(GameSettings.Instance.debugMode) {
			Debug.Log ("Bin tap");
		}

		// Acts only when full, or when the cleaning setting allows emptying a partly filled bin,
		// and only if something was caught.
		if (isFull || GameSettings.Instance.isClean) {
			if(CurrentState != ItemState.LearPlayTutorial && CurrentState != ItemState.Cleaning 
			   && !isUnlim && trashItemsCatch > 0) {
				// The bonus is paid only for a full bin: a summed score of 15 gives 15 * 50 / 100
				// = 7 with integer division.
				if(isFull)
					Messenger.Broadcast<int>("AddScore", countTrashItemInBin * bonusCleanBinPer / 100);
				countTrashItemInBin = 0;
				// Cleaning state makes CollideItem ignore new items and breaks the movement loops
				// of drops still in flight.
				CurrentState = ItemState.Cleaning;
				transform.localPosition = oldPosition;
				if(!coverSprite.gameObject.activeSelf){
					coverSprite.gameObject.SetActive(true);
				}
				if(capacityBin.gameObject.activeSelf){
					capacityBin.gameObject.SetActive(false);
				}
				PlayBinAnimation("CleaningBin");
				PulseTrashBin(false);
				
				Messenger.Broadcast("BinRecycle");
			}
		}
	}
	/// <summary>
	/// Neither this nor OnAnimationCleanEvent is called from this class; the clean handler empties
	/// the bin and returns the state to Idle unless a drag is active.
	/// </summary>
	void OnAnimationSoundPlay(){
		GameSoundManager.Instance.PlaySound("Bin_recycle");
	}
	void OnAnimationCleanEvent(){
		TrashBinIsClean();
		ColliderEnable();
		coverSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Recomputes the limit from owned bins on each call: main capacity of the last owned config
	/// plus the summed extras.
	/// </summary>
	void ShowCapacityTrashBin(int count) {
		if(trashType != TrashType.Toxic) {
			int plusCapacity 	= BinItemsManager.Instance.GetPlusBinCapacity(typeOfTrash);
			int capacity 		= BinItemsManager.Instance.GetMainBinCapacity(typeOfTrash) + plusCapacity;
			if(plusCapacity >= 99) {
				isUnlim = true;
			}
			if(plusCapacity > 0){
				if(!isUnlim) {
					crocked.gameObject.SetActive(true);
					crockedBackground.SetActive(true);
					crocked.text = "+" + plusCapacity.ToString();
				} else {
					crocked.gameObject.SetActive(true);
					crockedBackground.SetActive(true);
					crocked.transform.rotation = Quaternion.Euler(0, 0, 90);
					crocked.fontSize = 80;
					crocked.text = "8";
				}
			} else {
				crocked.gameObject.SetActive(false);
				crockedBackground.SetActive(false);
			}

			// Reaching the limit marks the bin full, shows capacity/capacity, closes the cover,
			// starts the red pulse and hides the fill sprite.
			if(trashItemsCatch >= capacity && !isUnlim) {
				TutorialController.Instance.BinTutorial(this);
				GameSoundManager.Instance.PlaySound("Bin_full", true, 100f);
				isFull = true;
				labelCapacity.text = capacity.ToString() + '/' + capacity.ToString();
				coverSprite.gameObject.SetActive(true);
				PulseTrashBin(true);
				capacityBinBackground.color = new Color32(243, 24, 24, 255);
				labelCapacity.color = new Color32 (252, 220, 220, 255);
				ShowSpriteCapacityBin(0);
			} else {
				if(isUnlim) {
					labelCapacity.gameObject.SetActive(false);
					capacityBinBackground.gameObject.SetActive(false);
				} else {
					labelCapacity.text = trashItemsCatch.ToString() + '/' + capacity.ToString();
					// Integer percent picks the fill sprite: 7 of 10 gives 70, which tints the
					// label and shows the 50 sprite; below 25 the sprite is left unchanged.
					int percent = (trashItemsCatch * 100)/capacity;
					if(percent >= 70) {
						labelCapacity.color = new Color(255, 210, 0);
					}
					if(percent >= 75) {
						ShowSpriteCapacityBin(75);
					} else if (percent >= 50) {
						ShowSpriteCapacityBin(50);
					} else if (percent >= 25) {
						ShowSpriteCapacityBin(25);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Any value of 0 or below hides the fill sprite; a positive value picks the sprite named by
	/// trash type and percent.
	/// </summary>
	void ShowSpriteCapacityBin(int capacityPersent) {
		
		if(capacityPersent > 0) {
			if(!capacityBin.gameObject.activeSelf){
				capacityBin.gameObject.SetActive(true);
			}
			capacityBin.spriteName = "Bin" + TypeOfTrash + "_Capacity" + capacityPersent.ToString();
		}
		else {
			capacityBin.gameObject.SetActive(false);
		}
	}
	
	void ResetColorCapacity() {
		labelCapacity.color = oldColorCapacityText;
		capacityBinBackground.color = oldColorCapacityBackground;
	}
	
	/// <summary>
	/// Returns to Idle unless a drag is in progress, so a drag is not interrupted.
	/// </summary>
	void ColliderEnable() {
		if(CurrentState != ItemState.Drag) {	
			CurrentState = ItemState.Idle;
		}
	}
	
	void OnreloadScene() {
		TrashBinIsClean();
		ResetAnimation();
	}
	
	void TrashBinIsClean() {
		if(isFull) {
			GameSoundManager.Instance.PlaySound("Bin_full", false, 50f);
		}
		coverSprite.gameObject.SetActive (false);
		isFull = false;
		trashItemsCatch = 0;
		PulseTrashBin(false);
		ShowCapacityTrashBin(trashItemsCatch);
		transform.localScale = oldScale;
		timeInBin = 0;
		comboCount = 0;
		countTrashItemInBin = 0;
		ResetColorCapacity();
		ShowSpriteCapacityBin(0);

		DeleteTarget();
	}
	
	/// <summary>
	/// Starting the pulse loops a 1.2 scale and a red tint in ping-pong; stopping eases back to
	/// scale 1 and white over timePulseReturn.
	/// </summary>
	void PulseTrashBin(bool pulse) {
		PulseTrashBin(pulse, false);
	}
	
	public void PulseTrashBin (bool pulse, bool ignoreTimeScale)
	{
		isPulse = pulse;
		if (pulse) {
			TweenScale scale = TweenScale.Begin(front.transform.parent.gameObject, timePulse, newScale);
			scale.style = UITweener.Style.PingPong;
			scale.ignoreTimeScale = ignoreTimeScale;
			
			StartTweenColor(front, timePulse, Color.red, UITweener.Style.PingPong, ignoreTimeScale);
			StartTweenColor(back, timePulse, Color.red, UITweener.Style.PingPong, ignoreTimeScale);
			if(coverSprite.gameObject.activeSelf){
				StartTweenColor(coverSprite.gameObject, timePulse, Color.red, UITweener.Style.PingPong, ignoreTimeScale);
			}
		} else {
			TweenScale scale = TweenScale.Begin(front.transform.parent.gameObject, timePulseReturn, oldScale);
			scale.style = UITweener.Style.Once;
			scale.ignoreTimeScale = false;
			StartTweenColor(front, timePulseReturn, Color.white, UITweener.Style.Once, ignoreTimeScale);
			StartTweenColor(back, timePulseReturn, Color.white, UITweener.Style.Once, ignoreTimeScale);
			// The trace is not tweened back: its tween is disabled and its cached colour set at
			// once.
			StartTweenColor(trace, false, traceColor);
			
			if(coverSprite.gameObject.activeSelf){
				StartTweenColor(coverSprite.gameObject, timePulseReturn, Color.white, UITweener.Style.Once, ignoreTimeScale);
			}
		}
	}
	
	void StartTweenColor(GameObject target, float time, Color color, UITweener.Style style, bool ignoreTimeScale) {
		TweenColor tween = TweenColor.Begin(target, time, color);
		tween.ignoreTimeScale = ignoreTimeScale;
		tween.style = style;
	}
	
	/// <summary>
	/// Disables any existing colour tween on the sprite, then sets the colour directly.
	/// </summary>
	void StartTweenColor(UISprite target, bool isEnable, Color newColor) {
		TweenColor tween = target.gameObject.GetComponent<TweenColor>();
		if(tween != null) {
			tween.enabled = isEnable;
		}
		target.color = newColor;
	}
	
	/// <summary>
	/// Adds the score to the clean-bonus total and floats the label from y 80 to 350 over 0.9 s
	/// while it fades.
	/// </summary>
	void ShowTrashScore(int score) {
		countTrashItemInBin += score;
		addScoreLabel.gameObject.SetActive(true);
		addScoreLabel.alpha = 1;
		addScoreLabel.text = score.ToString();
		addScoreLabel.transform.localPosition = new Vector3(0, 80);
		TweenPosition tweenPosition = TweenPosition.Begin(addScoreLabel.gameObject, timeShowTrashScore, new Vector3(0, 350), false);
		// One-shot callback; HideTrashScore deactivates whichever object's tween just finished.
		EventDelegate.Add(tweenPosition.onFinished, HideTrashScore, true);
		TweenAlpha.Begin(addScoreLabel.gameObject, timeShowTrashScore, -0.1f);
	}
	
	void HideTrashScore() {
		UITweener.current.gameObject.SetActive(false);
	}
	
	void ResetTrashScore() {
		TweenPosition tweenPosition = addScoreLabel.transform.GetComponent<TweenPosition>();
		if(tweenPosition != null) {
			tweenPosition.enabled = false;
		}
		addScoreLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Skipped while the bin pulses as full, so the full warning is not overwritten; the scale
	/// flash runs only when the bin's own scale is exactly 1.
	/// </summary>
	void ShowTrashError() {
		if(!isPulse) {
			if(transform.localScale.y == 1f){
				Vector3 scale = Vector3.Scale(transform.localScale, new Vector3(errorTrashScale, errorTrashScale, errorTrashScale));
				TweenScale tween = TweenScale.Begin(front.transform.parent.gameObject, timeShowTrashError, scale);
				// Tweens use unscaled time during game over so the flash still plays.
				tween.ignoreTimeScale = GameController.Instance.currentStateGame == GameState.GameOver;
				EventDelegate.Add(tween.onFinished, ReverseTrashScale, true);
			}
			StartTweenColorError(front);
			StartTweenColorError(back);
			StartTweenColorError(trace.gameObject);
			if(coverSprite.gameObject.activeSelf){
				StartTweenColorError(coverSprite.gameObject);
			}
		}
	}
	
	void StartTweenColorError(GameObject target) {
		TweenColor tween = TweenColor.Begin(target, timeShowTrashError, Color.red);
		tween.ignoreTimeScale = GameController.Instance.currentStateGame == GameState.GameOver;
		EventDelegate.Add(tween.onFinished, ReverseTrashColor, true);
	}
	
	void ReverseTrashScale() {
		TweenScale tween = TweenScale.Begin(UITweener.current.gameObject, timeShowTrashError, Vector3.one);
		tween.ignoreTimeScale = GameController.Instance.currentStateGame == GameState.GameOver;
	}
	
	/// <summary>
	/// The trace returns to its cached colour, every other part to white.
	/// </summary>
	void ReverseTrashColor() {
		if(UITweener.current.gameObject != trace.gameObject) {
			TweenColor.Begin(UITweener.current.gameObject, timeShowTrashError, Color.white);
		} else {
			TweenColor.Begin(UITweener.current.gameObject, timeShowTrashError, traceColor);
		}
	}
	
	/// <summary>
	/// Removing the position tween stops any motion already running on the item; disabling the
	/// collider and the CleanerEffect check prevent a second coroutine from repeated trigger calls.
	/// </summary>
	void EffectDropItemToBin(GameObject trashObject) {
		TweenPosition tweenPosition = trashObject.GetComponent<TweenPosition>();
		if(tweenPosition != null) {
			tweenPosition.enabled = false;
			Destroy(tweenPosition);
		}
		trashObject.GetComponent<BoxCollider2D>().enabled = false;
		if(trashObject.transform.GetComponent<BaseItem>().CurrentState != ItemState.CleanerEffect)
			StartCoroutine(MoveTrashItemInBin(trashObject.transform));
	}
	
	IEnumerator MoveTrashItemInBin(Transform target) {
		if(trashType != TrashType.Toxic) {
			// Marking the item CleanerEffect claims it for this bin before it is reparented.
			target.GetComponent<BaseItem>().CurrentState = ItemState.CleanerEffect;
			target.parent = transform;
			UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in widgets) {
				// Drawn above the capacity label while it rises over the rim.
				widget.depth = labelCapacity.depth + 1;
			}

			// A lone sliding item skips the lift; other items below -0.8 rise to -0.65 first.
			if(target.GetComponent<TrashItem>().CurrentState != ItemState.Slide || target.GetComponentsInChildren<TrashItem>().Length > 1) {
				if(target.position.y <= -0.8f) {
					while (target.position.y <= -0.65f) {
						if(CurrentState == ItemState.Cleaning)
							break;
						target.position = new Vector3(transform.position.x, target.position.y + Time.deltaTime * speed);
						yield return null;
					}
				}
			}
			foreach(UIWidget widget in widgets) {
				widget.depth = firstDepth;
			}

			// Sinks below -0.9 while shrinking by 5 scale units per second, so a scale of 1
			// reaches 0 in 0.2 s; game over or cleaning cuts it short.
			while(target.position.y >= -0.9f){
				target.position = new Vector3(transform.position.x, target.position.y - Time.deltaTime * speed);
				float scale = Mathf.Clamp01(target.localScale.x - Time.deltaTime * 5);
				target.localScale = new Vector3(scale, scale, scale);
				
				if(GameController.Instance.currentStateGame == GameState.GameOver || CurrentState == ItemState.Cleaning)
					break;
				yield return null;
			}
		}
		// Broadcast before scoring, with the full flag as it was before this catch.
		Messenger.Broadcast<GameObject, GameObject, bool>("VerifyTypes", gameObject, target.gameObject, isFull);
		TrashItem tempTrash = target.gameObject.GetComponent<TrashItem>();
		if(CurrentState != ItemState.Cleaning) {
			if(trashType != TrashType.Toxic && CurrentState != ItemState.Cleaning){
				TrashItem[] trashItems = target.GetComponentsInChildren<TrashItem>();
				// A correct item counts only if the bin is not full; a wrong type or a full bin
				// gives the error flash and a fail sound.
				if(!isFull && tempTrash != null) {
					if(tempTrash.configurate.typeOfTrash == typeOfTrash && !isFull) {
						trashItemsCatch ++;
						ShowCapacityTrashBin(trashItemsCatch);
						ShowTrashScore(SumaScoreAllTrashItems(trashItems));
						if(trashItems.Length > 1) {
							// A stack of n items adds n - 1 combo steps at once, skipping the time
							// window.
							CheckCombo(trashItems.Length - 1);
						} else {
							CheckCombo();
						}
						GameSoundManager.Instance.PlaySound("Trash_item_success");
						PlayBinAnimation("CorrectTrashItem");
					} else {
						ShowTrashError();
						TrashFailSound(tempTrash.TypeOfTrash);
					}
				} else {
					if(tempTrash != null) {
						TrashFailSound(tempTrash.TypeOfTrash);
					}
					ShowTrashError();
				}
			} else {
				TrashFailSound(tempTrash.TypeOfTrash);
			}
		}
		// Every drop that reaches the end goes back to the cache; StopAllCoroutines in
		// DeleteTarget leaves items in flight unreturned.
		CacheManager.Instance.AddItem(target.gameObject);
		target = null;
	}
	
	/// <summary>
	/// Within 1.75 s of the last catch, and not full, the chain grows by one; otherwise the timer
	/// restarts and the count resets, so the catch that fills the bin ends the chain.
	/// </summary>
	void CheckCombo() {
		
		if(Time.realtimeSinceStartup - timeInBin <= timeCombo && !isFull) {
			CheckCombo(1);
		} else {
			timeInBin = Time.realtimeSinceStartup;
			comboCount = 0;
		}
	}
	
	/// <summary>
	/// Points for combo index i, using the last config for any index past the end of the list.
	/// </summary>
	int GetCombo(int i) {
		if(GameSettings.Instance.comboConfigs.Count > i) {
			return GameSettings.Instance.comboConfigs[i].comboPoints;
		}
		return GameSettings.Instance.comboConfigs[GameSettings.Instance.comboConfigs.Count-1].comboPoints;
	}
	
	void CheckCombo (int countCombo)
	{
		comboCount += countCombo;
		ShowCombo (comboCount);
		timeInBin = Time.realtimeSinceStartup;
		// Points use zero-based index: the first combo step pays comboConfigs[0].
		Messenger.Broadcast<int>("AddScore", GetCombo(comboCount - 1));
		
	}
	
	void ShowCombo(int count) {
		if(!comboStaff.gameObject.activeSelf){
			comboStaff.gameObject.SetActive(true);
		}
		// Counts at or above the number of tiers show the top tier's name, sound and animation.
		if(count >= lengthComboTypes) {
			comboStaff.UpdateLabels(Localization.Get("Combo0" + lengthComboTypes), "+" + GetCombo(count).ToString());
			GameSoundManager.Instance.PlaySound("Combo0" + lengthComboTypes.ToString());
			animatorCombo.Play("Combo_Anim_" + lengthComboTypes, 0, 0);
		} else {
			comboStaff.UpdateLabels(Localization.Get("Combo0" + count), "+" + GetCombo(count - 1).ToString());
			animatorCombo.Play("Combo_Anim_" + count);
			GameSoundManager.Instance.PlaySound("Combo0" + count.ToString());
		}
	}
	
	/// <summary>
	/// Stops the position, colour and scale tweens on the bin and its parts and snaps each one back
	/// to its rest value.
	/// </summary>
	void TrashBinReset() {
		TweenPosition tween = transform.GetComponent<TweenPosition>();
		if(tween != null) {
			tween.enabled = false;
			transform.localPosition = Vector3.zero;
			ColliderEnable();
		}
		TweenColor tweenC = transform.GetComponent<TweenColor>();
		if(tweenC != null) {
			tweenC.enabled = false;
			transform.GetComponent<UIWidget>().color = Color.white;
		}
		DisableTweenColor(coverSprite.gameObject);
		DisableTweenColor(front);
		DisableTweenColor(back);
		DisableTweenColor(trace.gameObject, traceColor);
		DisableTweenScale(trace.gameObject);
		DisableTweenScale(back);
		DisableTweenScale(front);
		DisableTweenScale(coverSprite.gameObject);
		DisableTweenScale(gameObject);
		DisableTweenScale(front.transform.parent.gameObject);
		if(!isUnlim) {
			labelCapacity.gameObject.SetActive (true);
			capacityBinBackground.gameObject.SetActive (true);
		}
		crocked.fontSize = 60;
	}
	
	void DisableTweenColor(GameObject target) {
		DisableTweenColor(target, Color.white);
	}

	void DisableTweenColor(GameObject target, Color color) {
		TweenColor tween = target.GetComponent<TweenColor>();
		if(tween != null) {
			tween.enabled = false;
			target.GetComponent<UISprite>().color = color;
		}
	}
	
	void DisableTweenScale(GameObject target) {
		TweenScale tween = target.GetComponent<TweenScale>();
		if(tween != null) {
			tween.enabled = false;
			target.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Stops every drop coroutine of this bin, then resets its visuals.
	/// </summary>
	void DeleteTarget() {
		StopAllCoroutines();
		TrashBinReset();
	}
	
	/// <summary>
	/// Puts the combo and bin animators back to their rest states and moves trasher_COG and its
	/// first child back to a fixed position.
	/// </summary>
	void ResetAnimation() {
		animatorCombo.Play("IDLE");
		PlayBinAnimation("Take_Garbage_2");
		ColliderEnable();
		trasher_COG.localPosition = new Vector3(-83, -833 ,0);
		trasher_COG.GetChild(0).localPosition = new Vector3(-83, -833, 0);
		trasher_COG.GetChild(0).localScale = Vector3.one;
		if(scaleObject != null){
			scaleObject.localPosition = Vector3.zero;
			scaleObject.localScale = Vector3.one;
		}
		ResetTrashScore();
	}
	
	void PlayBinAnimation(string nameAnimation) {
		animatorBin.Play(nameAnimation, 0, 0);
	}
	
	/// <summary>
	/// Waits one frame, then length seconds of scaled time, before playing the rest animation.
	/// </summary>
	IEnumerator ResetStateForAnimation(float length = 0) {
		yield return null;
		while(length > 0) {
			length -= Time.deltaTime;
			yield return null;
		}
		animatorBin.Play("Take_Garbage_2");
	}
	
	public void ParentChange()
	{			
		// Includes inactive widgets; trace, light, combo and score widgets are left out of the
		// notification.
		UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget> (true);
		foreach (var widget in widgets) {
			if (widget.gameObject != trace.gameObject && 
			    widget.gameObject != traceLigth &&  
			    widget.gameObject != comboStaff.circleCombo.gameObject && 
			    widget.gameObject != comboStaff.comboName.gameObject &&
			    widget.gameObject != comboStaff.comboScore.gameObject &&
			    widget.gameObject != addScoreLabel.gameObject) {
				widget.ParentHasChanged();
			}
		}
	}
}
