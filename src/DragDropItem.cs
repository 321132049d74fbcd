/*
 * Drives drag and drop for a trash item or a bin on top of NGUI's drag item, moving each piece
 * through ItemState values kept on its BaseItem. A drag starts only from Idle. At the start it
 * raises widget depth and scale, remembers the home slot in Parent, and, for free-moving items,
 * queues the run of same-type trash below it as a heap. While the item is dragged, Update and
 * FindUnderContainer track the container under it and absorb the heap pieces it passes. On release
 * the item is flicked to a bin, dropped into a bin, swapped, parked in the nearest empty slot or
 * sent home, and Parent is cleared. The "UnderGameOver" message and an application pause force any
 * drag to end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DragDropItem : UIDragDropItem
{
    /// <summary>
    /// When true, vertical drag motion is dropped and heap gathering and container tracking are
    /// skipped. Unless release counts as a tap, the item can then only swap with a bin in its start
    /// slot or go home.
    /// </summary>
    public bool MoveOnlyX;
    /// <summary>
    /// Scratch buffers for FindNearestContainer, rebuilt on every call.
    /// </summary>
    Collider2D[] slotsAround;
    List<Collider2D> emptySlots;
    /// <summary>
    /// Added to both x and y of the child scale while dragged; 0.3 turns a scale of 1 into 1.3.
    /// </summary>
    public float upLocalScale = 0.3f;
    /// <summary>
    /// Seconds for the tween that settles an item at local zero of its new parent.
    /// </summary>
    float timeGoToNewPosition = 0.1f;
    /// <summary>
    /// Seconds for the tween that carries a slid item down to the bin line.
    /// </summary>
    float timeMoveInTrshBin = 0.3f;
    /// <summary>
    /// Scale of the first child saved at drag start and restored on drop, used when MoveOnlyX is
    /// false.
    /// </summary>
    private Vector3 startLocalScale;
    /// <summary>
    /// Slot the item was dragged from. Drag start fills it from NGUI's mParent or pushes it into
    /// mParent, and every return, swap or placement clears it again.
    /// </summary>
    public Transform _parent;
    public Transform Parent { get { return _parent; } set { _parent = value; } }

    /// <summary>
    /// TrashItem or Bin found in Awake; all state reads and writes go through it.
    /// </summary>
    BaseItem mItem;

    public ItemState CurrentItemState { get { return mItem.CurrentState; } set { mItem.CurrentState = value; } }
    /// <summary>
    /// Fixed depth added to every widget of a raised item, and, less one, to the widgets of heap
    /// pieces absorbed in Update.
    /// </summary>
    int depthIncrement = 6;

    /// <summary>
    /// Callbacks run once on the next accepted drag start and are then cleared, so each must be
    /// added again to fire again.
    /// </summary>
    public List<EventDelegate> onDragStart = new List<EventDelegate>();

    /// <summary>
    /// Picks the item behaviour, TrashItem first and then Bin; if neither exists, only a warning is
    /// logged and mItem stays null.
    /// </summary>
    void Awake()
    {
        if (gameObject.GetComponent<TrashItem>() != null)
        {
            mItem = gameObject.GetComponent<TrashItem>();
        }
        else if (gameObject.GetComponent<Bin>() != null)
        {
            mItem = gameObject.GetComponent<Bin>();
        }
        else
        { 
            Debug.LogWarning("Item state not found");
        }
    }

    void OnEnable()
    {
        // The heap is emptied before the listeners are added, so a re-enabled item never carries
        // pieces from an earlier drag; OnDisable removes the same two listeners.
        itemsInHeap.Release();
        Messenger.AddListener("UnderGameOver", OnDraDropEndEvent);
        Messenger.AddListener("ReloadScene", CleaningTrashItem);
    }
    void OnDisable()
    {
        // Clears the drag bookkeeping before unsubscribing, so a reused object starts clean.
        ResetValues();
        Messenger.RemoveListener("UnderGameOver", OnDraDropEndEvent);
        Messenger.RemoveListener("ReloadScene", CleaningTrashItem);
    }



    /// <summary>
    /// A pause ends any drag the same way the game-over message does, so no item is left hanging
    /// under a finger.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OnDraDropEndEvent();
        }
    }

    /// <summary>
    /// On scene reload, only an item already in the CleanerEffect state is handed to the
    /// CacheManager.
    /// </summary>
    void CleaningTrashItem()
    {
        if (CurrentItemState == ItemState.CleanerEffect)
        {
            CacheManager.Instance.AddItem(gameObject);
        }
    }
    /// <summary>
    /// Forced end of a drag. For free items, pieces already in flight (Slide, SlideHeap, Parking,
    /// CleanerEffect) are stopped and handed to the cache. Any other non-Idle free item is lowered,
    /// has NGUI's touch fields cleared and is tweened home. For MoveOnlyX items only an active Drag
    /// is ended, and the item snaps home without a tween.
    /// </summary>
    void OnDraDropEndEvent()
    {
        if (!MoveOnlyX)
        {
            if (CurrentItemState == ItemState.Slide || CurrentItemState == ItemState.SlideHeap
                || CurrentItemState == ItemState.Parking || CurrentItemState == ItemState.CleanerEffect)
            {
                // Stops any running move tween before the object goes back to the cache.
                TweenPosition t = transform.GetComponent<TweenPosition>();
                if (t != null)
                {
                    t.enabled = false;
                }
                CacheManager.Instance.AddItem(gameObject);
            }
            else if (CurrentItemState != ItemState.Idle)
            {
                CurrentItemState = ItemState.Parking;
                ChangeDepth(false);
                ChangeLocalScale(false);
                // NGUI's touch and press fields are cleared directly because the drag ends here
                // without a real release.
                mTouch = null;
                mPressed = false;
                mDragging = false;
                transform.GetComponent<BoxCollider2D>().enabled = true;
                ReturnStartingPosition();
            }
        }
        else
        {
            if (CurrentItemState == ItemState.Drag)
            {
                CurrentItemState = ItemState.Parking;
                ChangeDepth(false);
                ChangeLocalScale(false);
                mTouch = null;
                mPressed = false;
                mDragging = false;
                transform.GetComponent<BoxCollider2D>().enabled = true;
                ReturnStartingPosition(false);
            }
        }
    }

    /// <summary>
    /// Returns every per-drag field to its start value; depthIn goes back to 10, its resting value.
    /// </summary>
    void ResetValues()
    {
        startPositions.Release();
        Parent = null;
        lastEmptyRaycast = null;
        lastRaycast = null;
        timeOffSlide = 0;
        startDragX = 0;
        itemsInHeap.Release();
        itemsForHeap.Release();        
        cancelTrasItem = null;
        depthIsUp = false;
        depthIn = 10;       
    }

    /// <summary>
    /// Accepts a drag only from Idle, so a piece that is parking, sliding or in a heap ignores new
    /// touches.
    /// </summary>
    protected override void OnDragDropStart()
    {
        if (CurrentItemState == ItemState.Idle)
        {
            CurrentItemState = ItemState.Drag;
            if (mItem as TrashItem)
            {
                if (GameSettings.Instance.IsPlayLearnToPlay || GameSettings.Instance.IsPlayHeapTutorial || GameSettings.Instance.IsPlayToxicTutorial)
                {
                    // During tutorials the column is told which trash item was picked up.
                    if (NGUITools.FindInParents<ColumnController>(transform) != null)
                    {
                        NGUITools.FindInParents<ColumnController>(transform).NextTrashItemForTutorial(mItem as TrashItem); 
                    }
                }

            }
            
            // Parent is synced after the base call, which records the current parent in mParent.
            base.OnDragDropStart();
            if (onDragStart != null)
            {
                EventDelegate.Execute(onDragStart);
                onDragStart.Clear();
            }
            // With Parent unset, the slot in mParent becomes home; when Parent is already set,
            // mParent is pointed at it instead, so that slot stays home.
            if (Parent == null)
                Parent = mParent;
            else
                mParent = Parent;
            // Depth and scale are raised before tracking starts; the start time and x recorded
            // next are what Slide and OnDragDropMove compare against.
            ChangeDepth(true);
            ChangeLocalScale(true);
            FindUnderContainer();
            timeOffSlide = Time.realtimeSinceStartup;
            startDragX = this.gameObject.transform.position.x;
            // Only free items look for a heap; this call also settles the state to Drag or
            // DragHeap.
            if (!MoveOnlyX)
            {
                FindAllItemsFromNow();
            }

        }
    }
    /// <summary>
    /// Drops NGUI's touch, press and drag fields, so further drag events are ignored until a new
    /// press.
    /// </summary>
    public void ResetDrag()
    {
        mTouch = null;
        mPressed = false;
        mDragging = false;
    }
    protected override void OnDrag(Vector2 delta)
    {
        // A piece sliding with a heap or being cleaned cancels the drag at once.
        if (CurrentItemState == ItemState.SlideHeap || CurrentItemState == ItemState.Cleaning)
        {
            ResetDrag();
            return;
        }
        base.OnDrag(delta);
    }
    /// <summary>
    /// Refreshes the container under the item, then marks it DragHeap if pieces have already joined
    /// the heap, otherwise Parking, before NGUI handles the release.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (CurrentItemState == ItemState.CleanerEffect)
            return;
        FindUnderContainer();
        CurrentItemState = (itemsInHeap.size > 0) ? ItemState.DragHeap : ItemState.Parking;
        base.OnDragDropRelease(surface);
    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        if (CurrentItemState == ItemState.SlideHeap || CurrentItemState == ItemState.Cleaning)
        {
            return;
        }
        if (!MoveOnlyX)
        {
            // The item keeps its state while it stays within 0.06 world units of its start x and
            // moves less than 10 pixels up per event. Example: start x 1.00 and now 1.10 gives
            // 0.10. With no absorbed pieces it becomes a plain Drag; with absorbed pieces the drag
            // is cancelled and the heap slides to the bin.
            if (Math.Abs(transform.position.x - startDragX) < 0.06 &&
                delta.y < 10)
            {
                base.OnDragDropMove(delta);
            }
            else if (itemsInHeap.size > 0)
            {
                ResetDrag();
                GoTrashItemToBin(gameObject);
            }
            else
            {
                CurrentItemState = ItemState.Drag;
                base.OnDragDropMove(delta);
            }
        }
        else
        {
            // Vertical motion is removed, so the item only slides along x.
            base.OnDragDropMove(new Vector2(delta.x, 0));
        }
    }

    /// <summary>
    /// Last container found under the item, and the last one that was empty when found; both are
    /// reset when nothing is hit.
    /// </summary>
    UIDragDropContainer lastEmptyRaycast;
    UIDragDropContainer lastRaycast;
    /// <summary>
    /// Only free items in Drag or DragHeap track containers. The item is reparented only when the
    /// topmost container under it differs from the last one. It goes to the container itself when a
    /// Bin is under it, and to the container's grandparent when the container is empty or holds
    /// trash.
    /// </summary>
    void FindUnderContainer()
    {
        if (CurrentItemState == ItemState.DragHeap || CurrentItemState == ItemState.Drag)
        {
            if (!MoveOnlyX)
            {
                UIDragDropContainer raycastResult = null;

                hits.Clear();
                // A zero direction and distance turn RaycastAll into a point test; the mask is the
                // UI camera's culling mask, and only colliders with a UIDragDropContainer are
                // kept.
                hits.AddRange(Array.FindAll(Physics2D.RaycastAll(transform.position, Vector3.zero, 0f, UICamera.currentCamera.cullingMask, 0f, 1f),
                            delegate(RaycastHit2D p) { return p.collider.transform.GetComponent<UIDragDropContainer>() != null; }));
                // Sorts by widget depth, highest first, so hits[0] is the container drawn on top.
                if (hits.Count > 1)
                    hits.Sort(delegate(RaycastHit2D r1, RaycastHit2D r2) { return r2.collider.gameObject.GetComponent<UIWidget>().depth.CompareTo(r1.collider.gameObject.GetComponent<UIWidget>().depth); });
                if (hits.Count > 0)
                {
                    raycastResult = hits[0].collider.transform.GetComponent<UIDragDropContainer>();
                }
                if (raycastResult != null && lastRaycast != raycastResult)
                {
                    lastRaycast = raycastResult;
                    if (raycastResult.transform.childCount == 0)
                    {
                        lastEmptyRaycast = raycastResult;
                        ChangeParent(lastEmptyRaycast.transform.parent.parent);
                    }
                    else if (raycastResult.GetComponentInChildren<Bin>() != null)
                    {
                        ChangeParent(raycastResult.transform);
                    }
                    else if (raycastResult.GetComponentInChildren<TrashItem>() != null)
                    {
                        ChangeParent(raycastResult.transform.parent.parent);
                    }
                }
                else if (raycastResult == null)
                {
                    lastEmptyRaycast = null;
                    lastRaycast = null;
                }
            }
        }        
    }
    /// <summary>
    /// Skips the assignment when the parent is already right, since this runs every frame while
    /// dragging.
    /// </summary>
    void ChangeParent(Transform newParent)
    {
        if (transform.parent != newParent)
        {
            transform.parent = newParent;
        }
    }
    /// <summary>
    /// True while this item's widgets carry the raised depth; it keeps the offset from being added
    /// or removed twice.
    /// </summary>
    bool depthIsUp = false;

    /// <summary>
    /// Pairs a raised item with its highest-depth widget, so later drags can stack above it.
    /// </summary>
    private struct TransformDepth
    {
        public Transform transformTarget;
        public UIWidget widgetTarget;
        public TransformDepth(Transform trans, UIWidget wid)
        {
            this.transformTarget = trans;
            this.widgetTarget = wid;
        }
    }
    TransformDepth transformDepItem;
    /// <summary>
    /// Shared by all instances: every raised item in raise order, so the newest drag reads the last
    /// entry's top depth.
    /// </summary>
    static BetterList<TransformDepth> draggingItemList = new BetterList<TransformDepth>();

    /// <summary>
    /// Items sliding with a heap or being cleaned skip NGUI's end-of-drag handling.
    /// </summary>
    protected override void OnDragEnd()
    {
        if (CurrentItemState == ItemState.SlideHeap || CurrentItemState == ItemState.Cleaning)
        {
            return;
        }
        base.OnDragEnd();
    }
    /// <summary>
    /// Slide and SlideHeap pieces are already headed for the bin, so only other states are lowered
    /// and resolved. A DragHeap drop with absorbed pieces sends the whole heap down. Otherwise a
    /// quick flick is tried first, and ChekItems places the item only when Slide returns false.
    /// </summary>
    protected override void OnDragDropEnd()
    {
        if (CurrentItemState == ItemState.Slide || CurrentItemState == ItemState.SlideHeap)
        {
            return;
        }
        ChangeDepth(false);
        ChangeLocalScale(false);
        if (CurrentItemState == ItemState.DragHeap && itemsInHeap.size > 0)
        {
            GoTrashItemToBin(gameObject);
        }
        else
        {
            if (CurrentItemState == ItemState.Drag || CurrentItemState == ItemState.DragHeap ||
                 CurrentItemState == ItemState.Parking)
            {
                if (!Slide())
                {
                    ChekItems();
                }
            }
        }
    }
    /// <summary>
    /// Resolves where a dropped item lands; the first match wins. A container holding a Bin
    /// swallows the item. A container with two or more children gives a swap of two trash items or
    /// two bins, a trash item dropped into a bin, or a normal placement. MoveOnlyX items may swap
    /// only with a bin in their start slot, and anything else gets a normal placement.
    /// </summary>
    void ChekItems()
    {
        if (lastRaycast != null && lastRaycast.GetComponentInChildren<Bin>() != null)
        {           
            base.OnDragDropEnd();
            // The collider is turned off before the bin takes the item, so it cannot be picked up
            // again.
            transform.GetComponent<BoxCollider2D>().enabled = false;
            lastRaycast.GetComponentInChildren<Bin>().GoItemInBin(mItem.gameObject);
            Parent = null;
        }
        else if (lastRaycast != null && lastRaycast.transform.childCount >= 2 && !MoveOnlyX)
        {
            // The container's first child is taken as the item already there.
            BaseItem containerItem = lastRaycast.transform.GetChild(0).GetComponent<BaseItem>();
            if (containerItem as TrashItem && mItem as TrashItem)
            {
                ChangePosEachOther(containerItem.gameObject, mItem.gameObject);
            }
            else if (containerItem as Bin && mItem as Bin)
            {
                ChangePosEachOther(containerItem.gameObject, mItem.gameObject);
            }
            else if (containerItem as Bin && mItem as TrashItem)
            {
                base.OnDragDropEnd();
                (containerItem as Bin).GoItemInBin(mItem.gameObject);
                transform.GetComponent<BoxCollider2D>().enabled = false;
                Parent = null;
            }
            else
            {
                ChangePositionTrashItem();
            }
        }
        else if (MoveOnlyX)
        {
            // mParent is the start slot recorded at drag start; a sliding bin whose start slot now
            // holds another bin trades places with it.
            if (mParent.childCount > 0)
            {
                BaseItem startSlotItem = mParent.GetChild(0).GetComponent<BaseItem>();
                if (startSlotItem as Bin && mItem as Bin)
                {
                    ChangePosEachOther(startSlotItem.gameObject, mItem.gameObject);
                }
                else
                {
                    ReturnStartingPosition();
                }
            }
            else
            {
                ReturnStartingPosition();
            }
        }
        else
        {
            ChangePositionTrashItem();
        }

    }

    /// <summary>
    /// Places a dropped item. Under a container with fewer than two children, a slot that is empty
    /// or holds only this item takes it. A slot holding another item gives a swap when this item is
    /// alone under its current parent, and otherwise the nearest empty slot is used. With no
    /// container, a crowded one or a non-slot target, the nearest empty slot is used; with none in
    /// reach, the item goes home.
    /// </summary>
    void ChangePositionTrashItem()
    {
        if (lastRaycast != null && lastRaycast.transform.childCount < 2)
        {
            // reparentTarget, when set, replaces the container as the new parent.
            Transform newParent = (lastRaycast.reparentTarget != null) ? lastRaycast.reparentTarget : lastRaycast.transform;
            if (newParent.GetComponent<SlotController>() != null)
            {
                if ((newParent.childCount == 1 && newParent.GetComponentInChildren<BaseItem>() == mItem) || newParent.childCount == 0)
                {
                    // Each successful placement takes the same steps: Idle, reparent, tween to
                    // local zero over 0.1 s, parking sound, clear Parent.
                    CurrentItemState = ItemState.Idle;
                    mTrans.parent = newParent;
                    TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
                    GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
                    Parent = null;
                }
                else if (newParent.childCount == 1 && newParent.GetComponentInChildren<BaseItem>() != mItem)
                {
                    if (mItem.transform.parent.childCount == 1)
                    {
                        ChangePosEachOther(newParent.GetChild(0).gameObject, mItem.gameObject, true);
                    }
                    else
                    {
                        Transform nearNewParent = FindNearestContainer();
                        if (nearNewParent != null)
                        {
                            CurrentItemState = ItemState.Idle;
                            mTrans.parent = nearNewParent;
                            TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
                            GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
                            Parent = null;
                        }
                        else
                        {
                            ReturnStartingPosition();
                        }
                    }
                }
            }
            else
            {
                Transform nearNewParent = FindNearestContainer();
                if (nearNewParent != null)
                {
                    CurrentItemState = ItemState.Idle;
                    mTrans.parent = nearNewParent;
                    TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
                    GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
                    Parent = null;
                }
                else
                {
                    ReturnStartingPosition();
                }
            }
        }
        else
        {
            Transform nearNewParent = FindNearestContainer();
            if (nearNewParent != null)
            {
                CurrentItemState = ItemState.Idle;
                mTrans.parent = nearNewParent;
                TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
                GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
                Parent = null;
            }
            else
            {
                ReturnStartingPosition();
            }
        }
    }
    /// <summary>
    /// Used when the other item already sits in this item's home slot: both move into the nearest
    /// empty slots instead. The second search skips the slot just given to second only when second
    /// holds a TrashItem, because FindNearestContainer rejects slots with a TrashItem under them.
    /// </summary>
    void FindNearContainers(GameObject first, GameObject second)
    {
        CurrentItemState = ItemState.Idle;
        second.transform.parent = FindNearestContainer();
        TweenPosition.Begin(second, timeGoToNewPosition, Vector3.zero, false);
        first.transform.parent = FindNearestContainer();
        TweenPosition.Begin(first, timeGoToNewPosition, Vector3.zero, false);
        GameSoundManager.Instance.PlaySound("Item_parking_into_slot");
        Parent = null;
    }

    /// <summary>
    /// Swaps two items, with second being the dragged item in every call here. second is tweened to
    /// local zero of the parent it got while dragging. first moves into the vacated home slot
    /// Parent, or into the nearest empty slot when that home slot is not free.
    /// </summary>
    void ChangePosEachOther(GameObject first, GameObject second, bool isOnly)
    {
        CurrentItemState = ItemState.Idle;
        TweenPosition.Begin(second, timeGoToNewPosition, Vector3.zero, false);
        if (!MoveOnlyX && Parent.childCount > 0)
        {
            first.transform.parent = FindNearestContainer();
        }
        else
        {
            first.transform.parent = Parent;
        }
        first.GetComponent<BaseItem>().CurrentState = ItemState.Idle;
        TweenPosition t = TweenPosition.Begin(first, timeGoToNewPosition, Vector3.zero, false);
        // When the tween finishes, the state is set to Idle again. The delegate is bound by method
        // name and removed after one call, so renaming ReturnCurrentState breaks the callback.
        EventDelegate ev = new EventDelegate(this, "ReturnCurrentState");
        ev.parameters[0] = new EventDelegate.Parameter(first, "first");
        EventDelegate.Add(t.onFinished, ev, true);
        GameSoundManager.Instance.PlaySound("Item_swap");
        Parent = null;
    }

   private void ReturnCurrentState(GameObject first)
    {
        first.GetComponent<BaseItem>().CurrentState = ItemState.Idle;

    
    }

    /// <summary>
    /// Picks the two-slot rearrangement when first sits in the home slot, and the plain swap
    /// otherwise; MoveOnlyX items always take the plain swap.
    /// </summary>
    void ChangePosEachOther(GameObject first, GameObject second)
    {
        if (!MoveOnlyX && first.transform.parent == Parent)
        {
            FindNearContainers(first, second);
        }
        else
        {
            ChangePosEachOther(first, second, true);
        }
    }

    /// <summary>
    /// Sends the item back to the home slot Parent, tweened or snapped to local zero, leaves it
    /// Idle and clears Parent; Parent must have been set at drag start.
    /// </summary>
    void ReturnStartingPosition(bool tweenOn)
    {
        CurrentItemState = ItemState.Idle;
        mTrans.parent = Parent;
        if (tweenOn)
        {
            TweenPosition.Begin(mTrans.gameObject, timeGoToNewPosition, Vector3.zero, false);
        }
        else
        {
            mTrans.localPosition = Vector3.zero;
        }
        Parent = null;
    }

    /// <summary>
    /// After the return, a bin also runs its clean event when cleanBin is true; Slide uses this for
    /// a quick tap on a bin.
    /// </summary>
    void ReturnStartingPosition(bool tweenOn, bool cleanBin)
    {
        ReturnStartingPosition(tweenOn);

        if (cleanBin && mItem is Bin && mItem != null)
        {
            (mItem as Bin).OnBinCleanEvent();
        }
    }

    void ReturnStartingPosition()
    {
        ReturnStartingPosition(true);
    }

    void ChangeStateToIdle()
    {
        CurrentItemState = ItemState.Idle;
    }

    /// <summary>
    /// Raises (change true) or lowers the first child's widgets. A new drag stacks above the most
    /// recently raised item by taking that item's top widget depth as depthIn, plus 10 for
    /// MoveOnlyX, and free items add 3 more. Example: a free item with nothing else raised uses
    /// depthIn 10, so each widget gains 6 + 3 + 10 = 19.
    /// </summary>
    protected void ChangeDepth(bool change)
    {
        if (change && draggingItemList.size > 0)
        {
            if (MoveOnlyX)
            {
                depthIn = draggingItemList[draggingItemList.size - 1].widgetTarget.depth + 10;
            }
            else
            {
                depthIn = draggingItemList[draggingItemList.size - 1].widgetTarget.depth;
            }
        }
        if (MoveOnlyX)
        {
            ChangeDepthAllChild(transform.GetChild(0).GetComponentsInChildren<UIWidget>(true), change, depthIn);
        }
        else
        {
            ChangeDepthAllChild(transform.GetChild(0).GetComponentsInChildren<UIWidget>(true), change, 3 + depthIn);
        }
        depthIsUp = change;
    }

    int depthIn = 10;
    /// <summary>
    /// depthIsUp makes the offset apply once in each direction. Lowering subtracts the same amount
    /// because depthIn keeps its raise-time value until this loop resets it to 10, and
    /// plusIncrement was read before that reset. Raising records the highest widget in the shared
    /// list; lowering removes that record.
    /// </summary>
    void ChangeDepthAllChild(UIWidget[] masWidget, bool bChange, int plusIncrement)
    {
        for (int f = 0; f < masWidget.Length; f++)
        {
            if (bChange && !depthIsUp)
            {
                masWidget[f].depth = masWidget[f].depth + depthIncrement + plusIncrement;
            }
            else if (depthIsUp)
            {
                masWidget[f].depth = masWidget[f].depth - depthIncrement - plusIncrement;
                depthIn = 10;
            }
        }
        if (bChange)
        {
            List<UIWidget> sortWidget = new List<UIWidget>(masWidget);
            sortWidget.Sort(delegate(UIWidget a, UIWidget b) { return b.depth.CompareTo(a.depth); });
            transformDepItem = new TransformDepth(transform, sortWidget[0]);
            draggingItemList.Add(transformDepItem);
        }
        else
        {
            draggingItemList.Remove(transformDepItem);
        }
    }
    /// <summary>
    /// Enlarges the dragged graphics by upLocalScale and restores them on drop. MoveOnlyX items
    /// scale both of their first two children and keep the old scales in startPositions; other
    /// items scale only the first child and keep its scale in startLocalScale. The two-value
    /// Vector3 constructor sets z to 0.
    /// </summary>
    protected void ChangeLocalScale(bool change)
    {
        if (change)
        {
            if (MoveOnlyX)
            {
                Transform leftChild = transform.GetChild(0);
                Transform rightChild = transform.GetChild(1);
                startPositions.Release();
                startPositions.Add(leftChild.localScale);
                startPositions.Add(rightChild.localScale);
                leftChild.localScale = new Vector3(leftChild.localScale.x + upLocalScale, leftChild.localScale.y + upLocalScale);
                rightChild.localScale = new Vector3(rightChild.localScale.x + upLocalScale, rightChild.localScale.y + upLocalScale);
                // Rewrites the right child's position with the same x and y, which sets its z to
                // 0.
                rightChild.localPosition = new Vector3(rightChild.localPosition.x, rightChild.localPosition.y);
            }
            else
            {
                Transform cChild = transform.GetChild(0);
                startLocalScale = cChild.localScale;
                cChild.localScale = new Vector3(cChild.localScale.x + upLocalScale, cChild.localScale.y + upLocalScale);
            }
        }
        else
        {
            // Nothing is restored on an item with no children.
            if (transform.childCount > 0)
            {
                if (MoveOnlyX && startPositions.size > 0)
                {
                    transform.GetChild(0).localScale = startPositions[0];
                    transform.GetChild(1).localScale = startPositions[1];
                    transform.GetChild(1).localPosition = new Vector3(transform.GetChild(1).localPosition.x, transform.GetChild(1).localPosition.y);
                    startPositions.Release();
                }
                else
                {
                    transform.GetChild(0).localScale = startLocalScale;
                }

            }

        }
    }

    /// <summary>
    /// Decides at release whether the drag was a quick gesture, using the time since drag start and
    /// NGUI's total touch movement in pixels. Above y -0.8, trash released within 0.2 s that moved
    /// under 55 sideways and over 60 down slides to the bin. A bin released there within 0.2 s with
    /// under 55 on both axes is a tap that cleans it; lower down the tap must be under 0.1 s.
    /// Example: trash released after 0.15 s with total delta (20, -80) slides.
    /// </summary>
    private bool Slide()
    {
        if (GameSettings.Instance.debugMode)
        {
            Debug.Log("Check slide for item");
        }
        if (UICamera.currentTouchID != -100)
        {
            Vector2 currentTouch = UICamera.GetTouch(UICamera.currentTouchID).totalDelta;
            float timeEndSlide = Time.realtimeSinceStartup;
            if (transform.position.y > -0.8f)
            {
                if (mItem as TrashItem && ((timeEndSlide - timeOffSlide) < 0.2f) && Math.Abs(currentTouch.x) < 55 && currentTouch.y < downPoinForSlide)
                {
                    GoTrashItemToBin(gameObject);
                    return true;
                }
                else if (mItem is Bin && (mItem != null))
                {
                    if (GameSettings.Instance.debugMode)
                    {
                        Debug.Log("Check touch for clean bin");
                    }
                    if (((timeEndSlide - timeOffSlide) < 0.2f) && Math.Abs(currentTouch.x) < 55 && Math.Abs(currentTouch.y) < 55)
                    {
                        if (GameSettings.Instance.debugMode)
                        {
                            Debug.Log("Clean bin");
                        }
                        ReturnStartingPosition(true, true);
                        return true;
                    }
                }
            }
            else if (mItem is Bin && (mItem != null))
            {
                if (GameSettings.Instance.debugMode)
                {
                    Debug.Log("Check touch for clean bin");
                }
                if (((timeEndSlide - timeOffSlide) < 0.1F) && Math.Abs(currentTouch.x) < 55 && Math.Abs(currentTouch.y) < 55)
                {
                    if (GameSettings.Instance.debugMode)
                    {
                        Debug.Log("Clean bin");
                    }
                    ReturnStartingPosition(true, true);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Launches the item, with any absorbed pieces as its children, toward the bin: SlideHeap while
    /// pieces still wait to join, else Slide. The item first snaps back to its drag-start x, then
    /// tweens in world space over 0.3 s to y -1.2 at its home slot's x, or its current parent's x.
    /// With ignoreTimeScale false the tween follows Time.timeScale.
    /// </summary>
    private void GoTrashItemToBin(GameObject source)
    {
        if (CurrentItemState == ItemState.SlideHeap && CurrentItemState == ItemState.Slide)
            return;
        CurrentItemState = (itemsForHeap.size > 0) ? ItemState.SlideHeap : ItemState.Slide;        
        source.transform.position = new Vector3(startDragX, transform.position.y, 0);
        transform.GetComponent<BoxCollider2D>().enabled = true;
        TweenPosition tp;
        if (Parent != null)
            tp = TweenPosition.Begin(source, timeMoveInTrshBin, new Vector3(Parent.position.x, -1.2f, 0), true);
        else
            tp = TweenPosition.Begin(source, timeMoveInTrshBin, new Vector3(transform.parent.position.x, -1.2f, 0), true);
        tp.ignoreTimeScale = false;
        Parent = null;
    }
    /// <summary>
    /// Saved scales of the two children of a MoveOnlyX item, filled at drag start.
    /// </summary>
    BetterList<Vector3> startPositions = new BetterList<Vector3>();
    /// <summary>
    /// Heap pieces already absorbed as children of this item.
    /// </summary>
    BetterList<TrashItem> itemsInHeap = new BetterList<TrashItem>();
    /// <summary>
    /// Lowest world y a slot may have and still be gathered into a heap.
    /// </summary>
    float downBoard = -1f;
    /// <summary>
    /// Pieces picked at drag start that join the heap once the item reaches them.
    /// </summary>
    BetterList<TrashItem> itemsForHeap = new BetterList<TrashItem>();
    /// <summary>
    /// Total vertical touch delta, in pixels, that a trash flick must go below.
    /// </summary>
    float downPoinForSlide = -60f;

    /// <summary>
    /// Builds the heap queue at drag start from the item's column: filled slots below the item and
    /// above downBoard, walked top to bottom. Consecutive trash of the same TypeOfTrash is queued,
    /// and the first other item, or a filled slot without trash, becomes cancelTrasItem and stops
    /// the walk. Example: item at y 0.5, slots of its type at 0.2 and -0.1, another type at -0.4:
    /// two are queued and the walk stops at -0.4.
    /// </summary>
    void FindAllItemsFromNow()
    {
        // Without a home slot inside a column no heap is possible, so the item is a plain Drag.
        if (Parent == null || Parent.parent == null)
        {
            CurrentItemState = ItemState.Drag;
            return;
        }
            ColumnController parentColumn = Parent.parent.GetComponentInParent<ColumnController>();
        if (parentColumn == null)
        {
            CurrentItemState = ItemState.Drag;
            return;
        }
        Transform parentColumnTransform = parentColumn.transform;
        List<SlotController> listSlots = new List<SlotController>();
        listSlots.AddRange(parentColumnTransform.GetComponentsInChildren<SlotController>());
        listSlots = listSlots.FindAll(delegate(SlotController s) { return s.transform.position.y < transform.position.y && s.transform.position.y > downBoard && s.transform.childCount > 0; });
        // Sorts by y, highest first.
        listSlots.Sort(delegate(SlotController x, SlotController y) { return (x.transform.position.y < y.transform.position.y) ? 1 : -1; });
        itemsForHeap.Release();
        foreach (SlotController sl in listSlots)
        {
            TrashItem trItem = sl.GetComponentInChildren<TrashItem>();
            if (trItem != null && trItem.TypeOfTrash == mItem.TypeOfTrash)
                itemsForHeap.Add(trItem);
            else
            {
                cancelTrasItem = (trItem != null) ? trItem.transform : sl.transform;
                break;
            }

        }

        CurrentItemState = (itemsForHeap.size > 0) ? ItemState.DragHeap : ItemState.Drag;
    }

    float timeOffSlide;
    float startDragX;

    /// <summary>
    /// First blocking item below a heap; the heap slides away once the dragged item reaches its
    /// height.
    /// </summary>
    Transform cancelTrasItem;

    /// <summary>
    /// Each frame while dragging, the container under the item is refreshed. While a heap is lifted
    /// or sliding, each queued Idle piece the item has reached in height is absorbed. It is
    /// reparented to local zero under the item, its collider and drag script are disabled, its
    /// state becomes InHeap and its widgets rise by depthIncrement minus one.
    /// </summary>
    public void Update()
    {
        if (CurrentItemState == ItemState.Drag || CurrentItemState == ItemState.DragHeap)
        {
            FindUnderContainer();
        }
        if (CurrentItemState == ItemState.DragHeap || CurrentItemState == ItemState.SlideHeap)
        {
            for (int f = 0; f < itemsForHeap.size; f++)
            {
                if (transform.position.y <= itemsForHeap[f].transform.position.y && itemsForHeap[f].CurrentState == ItemState.Idle)
                {
                    itemsForHeap[f].transform.parent = transform;
                    itemsForHeap[f].transform.localPosition = Vector3.zero;
                    itemsForHeap[f].GetComponent<BoxCollider2D>().enabled = false;
                    itemsForHeap[f].GetComponent<DragDropItem>().enabled = false;
                    itemsForHeap[f].CurrentState = ItemState.InHeap;
                    UIWidget[] widgetMas = itemsForHeap[f].GetComponentsInChildren<UIWidget>();
                    for (int i = 0; i < widgetMas.Length; i++)
                    {
                        widgetMas[i].depth = widgetMas[i].depth + (depthIncrement - 1);
                    }
                    itemsInHeap.Add(itemsForHeap[f]);
                    itemsForHeap.RemoveAt(f);
                    // Steps back after RemoveAt, so the piece shifted into this index is not
                    // skipped.
                    f--;
                }
            }
            // Reaching the blocking item with at least one piece absorbed ends the lift and slides
            // the heap to the bin.
            if (cancelTrasItem != null && itemsInHeap.size > 0 && transform.position.y <= cancelTrasItem.position.y)
            {
                CurrentItemState = ItemState.Slide;
                transform.GetComponent<BoxCollider2D>().enabled = true;
                ChangeDepth(false);
                ChangeLocalScale(false);
                GoTrashItemToBin(gameObject);
            }
            else if (lastRaycast != null && lastRaycast.GetComponentInChildren<Bin>() != null)
            {
                // Over a bin container, the drop logic runs early and the drag is cut off as if
                // released.
                OnDragDropEnd();
                ResetDrag();
                Parent = null;
            }
        }
        base.Update();
    }

    /// <summary>
    /// Reused for each ray test, so the per-frame search does not create a new list.
    /// </summary>
    List<RaycastHit2D> hits = new List<RaycastHit2D>();

    /// <summary>
    /// Returns the closest slot within 0.5 world units that has a SlotController and no TrashItem
    /// under it, or null; the buffer takes up to 100 overlapping colliders.
    /// </summary>
    Transform FindNearestContainer()
    {
        slotsAround = new Collider2D[100];
        Physics2D.OverlapCircleNonAlloc(new Vector2(transform.position.x, transform.position.y), 0.5f, slotsAround);
        emptySlots = new List<Collider2D>();
        emptySlots.AddRange(Array.FindAll(slotsAround, delegate(Collider2D c) { return c != null && c.GetComponent<SlotController>() != null && c.GetComponentInChildren<TrashItem>() == null; }));
        emptySlots.Sort(delegate(Collider2D x,Collider2D y){ return Vector3.Distance(transform.position,x.transform.position) > Vector3.Distance(transform.position,y.transform.position) ? 1: -1;});
        return emptySlots.Count > 0 ? emptySlots[0].transform : null;
    }

}
