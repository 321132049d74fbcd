/*
 * A tutorial popup that points a bouncing hand at a game object and lifts that object onto
 * GameController's transferingPanel until the player acts on it. ShowTutorial stores the tutorial
 * kind and target, and once the opening TweenScale finishes, ChangePosition runs the setup for
 * that kind. Each setup saves the target's parent, rewires the target's click or drag events to a
 * handler here, and sets openPopup. The handler restores the parent and the target's usual events,
 * then closes the popup through ClosePopupWithResume; ClosePopup performs the same undo when the
 * popup is closed before the player acts.
 */
using UnityEngine;

public class TutorialPopup : Popup {
	
	public Transform heand;
	
	public UISprite binFront;
	public UISprite binCover;
	public UILabel crocked;
	public UILabel typeItem;
	public UISprite iconTypeItem;
	public UILabel scoreItem;
	public UILabel coinsItem;

	/// <summary>
	/// ChangePosition runs a tutorial setup only while this is true.
	/// </summary>
	public bool isClone=true;
	private TutorialPopups currentTutorial;
	/// <summary>
	/// True from a tutorial setup until its first handled tap, drag or close. Handlers return early
	/// while it is false, so an event arriving after close does nothing.
	/// </summary>
	private bool openPopup;
	/// <summary>
	/// The parent the target had before it was moved to transferingPanel; every exit path puts the
	/// target back under it.
	/// </summary>
	private Transform targetParent;
	private Transform _target;
	private Transform target{
		get {
			return _target;
		}
		// Setting the target also caches its TrashItem when it has one; a target without one
		// leaves the previous targetTrashItem in place.
		set{ 
			_target=value;
			if(_target!=null){
				TrashItem trItem=_target.GetComponent<TrashItem>();
				if(trItem!=null){
					targetTrashItem=trItem;
				}
			}
		}
	}

	private TrashItem targetTrashItem;

	/// <summary>
	/// The listener exists only while the popup is enabled, so the UnderGameOver message closes and
	/// resumes only while this popup is active.
	/// </summary>
	private void OnEnable(){
		Messenger.AddListener("UnderGameOver",ClosePopupWithResume);
	}
	
	private void OnDisable(){
		Messenger.RemoveListener("UnderGameOver",ClosePopupWithResume);
	} 
	public void ShowTutorial(Transform tarPosition,TutorialPopups tutorial)
	{
		currentTutorial=tutorial;
		TweenScale ts=gameObject.GetComponent<TweenScale>();
		if (ts != null)
		{
			// The true argument makes the callback one-shot, so the setup runs after this opening
			// scale only; without a TweenScale component no setup runs.
			EventDelegate.Add(ts.onFinished,new EventDelegate.Callback(ChangePosition), true);
		}		
		target=tarPosition;
	}

	private void ChangePosition(){
		if(target!=null && isClone){
			if(currentTutorial==TutorialPopups.BinFull){
				Bin binItem=target.GetComponent<Bin>();
				if(binItem!=null){
					BinTutorial(binItem);
				}
			}else if(currentTutorial==TutorialPopups.LearnToPlay){
				LearnToPlayTutorial();
			}else if(currentTutorial==TutorialPopups.ToxicItem){
				ToxicTutorial();
			}else if(currentTutorial==TutorialPopups.HeapItem){
				HeapTutorial();
			}
		}
	}
	
	/// <summary>
	/// Lifts the bin and the hand above other content, makes the bin pulse, turns off dragging and
	/// replaces every click handler with TapToBin, so a tap on the bin is the only way forward.
	/// IsPlayBinTutorial is cleared here at setup time, not when the popup closes.
	/// </summary>
	private void BinTutorial(Bin binItem){
		openPopup=true;
		GameSettings.Instance.IsPlayBinTutorial=false;
		targetParent=target.parent;
		target.parent=GameController.Instance.transferingPanel.transform;
		binItem.ParentChange();
		if(!heand.gameObject.activeSelf){
			heand.gameObject.SetActive(true);
		}
		heand.parent=GameController.Instance.transferingPanel.transform;
		// The hand's UITexture is told that its parent changed so NGUI rebuilds it under the new
		// panel.
		heand.GetComponent<UITexture>().ParentHasChanged();
		
		// The hand bounces between the bin's position and a point 0.1 above it.
		TweenPositionForHeand(target,true,new Vector3(target.position.x,target.position.y+0.1f,0));

		binCover.spriteName=binItem.coverSprite.spriteName;
		binFront.spriteName="Bin"+binItem.trashType.ToString()+"_1_Back";
		binItem.labelCapacity.text=target.GetComponent<Bin>().labelCapacity.text;
		binItem.PulseTrashBin(true,true);
		binItem.binEventtrigger.onClick.Clear();
		binItem.binEventtrigger.onClick.Add(new EventDelegate(TapToBin));
		binItem.binDragDropItem.enabled=false;
		binItem.CurrentState=ItemState.Idle;
		Bin bin=target.GetComponent<Bin>();
		bin.CurrentState=ItemState.Idle;
	}

	/// <summary>
	/// Undoes BinTutorial. It returns the bin and the hand to their parents, adds OnBinCleanEvent
	/// beside TapToBin and re-enables dragging. TapToBin stays in the list but returns at once
	/// because openPopup is false.
	/// </summary>
	private void TapToBin(){
		if(!openPopup){					
			return;
		}
		Bin bin=target.GetComponent<Bin>();
		target.parent=targetParent;
		bin.ParentChange();
		heand.parent=transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		openPopup=false;
		bin.binEventtrigger.onClick.Add(new EventDelegate(bin.OnBinCleanEvent));
		bin.binDragDropItem.enabled=true;
		ClosePopupWithResume();
	}

	/// <summary>
	/// Unlike the toxic and heap setups, this keeps the item's existing click handlers and adds
	/// TapToTrashItem beside them. Dragging is enabled, so either a tap or the start of a drag ends
	/// the tutorial.
	/// </summary>
	private void LearnToPlayTutorial(){
		openPopup=true;
		targetParent=target.parent;
		target.parent=GameController.Instance.transferingPanel.transform;
		targetTrashItem.spriteObject.ParentHasChanged();
		targetTrashItem.trashItemWidget.ParentHasChanged();
		targetTrashItem.dragDropItem.enabled=true;
		if(!heand.gameObject.activeSelf){
			heand.gameObject.SetActive(true);
		}
		heand.parent=GameController.Instance.transferingPanel.transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		
		// The hand bounces between the item's position and a point 0.1 below it.
		TweenPositionForHeand(target,true,new Vector3(target.position.x,target.position.y-0.1f,0));
		
		targetTrashItem.CurrentState=ItemState.Idle;
		targetTrashItem.dragDropItem.onDragStart.Add(new EventDelegate(DragTrasItemStart));
		targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(TapToTrashItem));
	}
	
	private void ToxicTutorial(){
		openPopup=true;
		targetParent=target.parent;
		target.parent=GameController.Instance.transferingPanel.transform;
		targetTrashItem.spriteObject.ParentHasChanged();
		targetTrashItem.trashItemWidget.ParentHasChanged();
		targetTrashItem.dragDropItem.enabled=true;
		if(!heand.gameObject.activeSelf){
			heand.gameObject.SetActive(true);
		}
		heand.parent=GameController.Instance.transferingPanel.transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		
		TweenPositionForHeand(target,true,new Vector3(target.position.x,target.position.y-0.1f,0));
		
		targetTrashItem.CurrentState=ItemState.Idle;
		targetTrashItem.dragDropItem.onDragStart.Add(new EventDelegate(DragTrasItemStart));
		// Toxic and heap items lose their click handlers here. TapToToxicHeap, DragTrasItemStart
		// and ClosePopup re-add OnClickEvent.
		targetTrashItem.itemEventTrigger.onClick.Clear();
		targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(TapToToxicHeap));
	}
	
	private void HeapTutorial(){
		openPopup=true;
		targetParent=target.parent;
		target.parent=GameController.Instance.transferingPanel.transform;
		targetTrashItem.spriteObject.ParentHasChanged();
		targetTrashItem.trashItemWidget.ParentHasChanged();
		targetTrashItem.dragDropItem.enabled=true;
		if(!heand.gameObject.activeSelf){
			heand.gameObject.SetActive(true);
		}
		heand.parent=GameController.Instance.transferingPanel.transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		
		TweenPositionForHeand(target,true,new Vector3(target.position.x,target.position.y-0.1f,0));
		
		targetTrashItem.CurrentState=ItemState.Idle;
		targetTrashItem.dragDropItem.onDragStart.Add(new EventDelegate(DragTrasItemStart));
		targetTrashItem.itemEventTrigger.onClick.Clear();
		targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(TapToToxicHeap));
	}
	
	/// <summary>
	/// Ends the learn-to-play tutorial on a tap. It restores the item's parent and clears every
	/// drag-start handler, DragTrasItemStart included, before closing.
	/// </summary>
	private void TapToTrashItem(){
		if(!openPopup){
			return;
		}
		target.parent=targetParent;
		targetTrashItem.spriteObject.ParentHasChanged();
		targetTrashItem.trashItemWidget.ParentHasChanged();
		heand.parent=transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		targetTrashItem.dragDropItem.onDragStart.Clear();
		targetTrashItem.CurrentState=ItemState.Idle;
		targetTrashItem.dragDropItem.enabled=true;
		ClosePopupWithResume();
	}
	
	/// <summary>
	/// Same undo as TapToTrashItem, but it also re-adds the item's own OnClickEvent, which
	/// ToxicTutorial and HeapTutorial removed.
	/// </summary>
	private void TapToToxicHeap(){
		if(!openPopup){
			return;
		}
		target.parent=targetParent;
		targetTrashItem.spriteObject.ParentHasChanged();
		targetTrashItem.trashItemWidget.ParentHasChanged();
		heand.parent=transform;
		heand.GetComponent<UITexture>().ParentHasChanged();
		targetTrashItem.dragDropItem.onDragStart.Clear();
		targetTrashItem.CurrentState=ItemState.Idle;
		targetTrashItem.dragDropItem.enabled=true;	
		targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(targetTrashItem.OnClickEvent));
		ClosePopupWithResume();
	}
	
	/// <summary>
	/// Ends the tutorial when the player starts dragging. The parent is restored through the drag
	/// item's Parent property, and toxic and heap items get OnClickEvent back.
	/// </summary>
	private void DragTrasItemStart(){
		if(!openPopup){					
			return;
		}
		targetTrashItem.dragDropItem.Parent=targetParent;
		heand.parent=transform;	
		targetTrashItem.dragDropItem.onDragStart.Clear();
		if(currentTutorial==TutorialPopups.ToxicItem || currentTutorial==TutorialPopups.HeapItem){
			targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(targetTrashItem.OnClickEvent));
		}
		// Time.timeScale is set to 1 immediately, before ClosePopupWithResume asks GameController
		// to resume.
		Time.timeScale=1;
		ClosePopupWithResume();
	}
	
	/// <summary>
	/// Puts the hand on the given transform and, when isTweenOn, ping-pongs it to newPosition every
	/// 0.5 seconds. ignoreTimeScale keeps it moving even when Time.timeScale is 0.
	/// </summary>
	private void TweenPositionForHeand(Transform position,bool isTweenOn,Vector3 newPosition)
	{
		heand.position=position.position;
		if (isTweenOn)
		{
			TweenPosition tp=TweenPosition.Begin(heand.gameObject,0.5f,newPosition,true);
			tp.ignoreTimeScale=true;
			tp.style=UITweener.Style.PingPong;
		}
	}	
	
	public void ClosePopupWithResume()
	{		
		// Clearing openPopup first makes any handler still attached to the target return early.
		// The popup stack is then popped and the game resumed with 0.5.
		openPopup=false;//for escape call back problem fix
		PopupStack.Instance.ClosePopup();
		GameController.Instance.ResumeGame(0.5f);
	}	
	
	/// <summary>
	/// The undo path for closing before the player acts. The hand is reparented only if it is
	/// active, and the target is restored according to currentTutorial, using the target and
	/// targetParent stored by the setup.
	/// </summary>
	public void ClosePopup()
	{
		if(heand.gameObject.activeSelf){
			heand.parent=transform;
			heand.GetComponent<UITexture>().ParentHasChanged();
		}
		if(currentTutorial==TutorialPopups.LearnToPlay || currentTutorial==TutorialPopups.ToxicItem || currentTutorial==TutorialPopups.HeapItem){
			target.parent=targetParent;			
			targetTrashItem.CurrentState=ItemState.Idle;
			targetTrashItem.spriteObject.ParentHasChanged();
			targetTrashItem.trashItemWidget.ParentHasChanged();
			targetTrashItem.dragDropItem.enabled=true;
			targetTrashItem.dragDropItem.onDragStart.Clear();
			if(currentTutorial==TutorialPopups.ToxicItem || currentTutorial==TutorialPopups.HeapItem){
				targetTrashItem.itemEventTrigger.onClick.Add(new EventDelegate(targetTrashItem.OnClickEvent));				
			}
		}else if(currentTutorial==TutorialPopups.BinFull){
			Bin bin=target.GetComponent<Bin>();
			target.parent=targetParent;
			bin.ParentChange();
			bin.binEventtrigger.onClick.Add(new EventDelegate(bin.OnBinCleanEvent));
			bin.binDragDropItem.enabled=true;
		}
		ClosePopupWithResume();
	}
}
