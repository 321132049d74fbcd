/*
 * Lets a swipe down on a slot send trash from the column below it to the bin. On release, a long
 * enough downward drag collects the slots below this one and above downBoard and takes the nearest
 * item among them. It then gathers the following same-type items below it, stopping at the first
 * of another type, and tweens the nearest item down to y -1.2. Update parents each gathered item
 * to the falling one as it passes, so they arrive as one stack; with nothing below, the lowest
 * item on the line falls instead.
 */
using UnityEngine;
using System;

public class SlotController : MonoBehaviour
{
    #region Variables
    BoxCollider2D thisCollder;

    TrashItem firstItem;

    /// <summary>
    /// Index into trashItemsNew of the next item to attach to firstItem.
    /// </summary>
    int indexSlideItems = 0;

    float timeMoveInTrshBin = 0.3f;

    /// <summary>
    /// Slots at or below this world y are left out of a swipe.
    /// </summary>
    float downBoard = -0.8f;

    /// <summary>
    /// Largest sideways drag allowed, while the drag must go further down than upBoardY; both are
    /// compared with the touch's totalDelta.
    /// </summary>
    float boardX = 100f;

    float upBoardY = -60f;
    #endregion

    #region MONO
    void Start()
    {
        thisCollder = gameObject.GetComponent<BoxCollider2D>();
    }

    void OnDisable()
    {
        ResetValues();
    }

    /// <summary>
    /// Clears the previous swipe so each release starts empty.
    /// </summary>
    void ResetValues()
    {
        isGoBin = false;
        firstItem = null;
        indexSlideItems = 0;
        trashItems.Clear();
        trashItemsNew.Clear();
        selectAllslot.Clear();
    }

    #endregion

    #region Slide line actions
    public void OnRealeaseSlideDownEvent()
    {
        ResetValues();
        Vector2 delta = UICamera.GetTouch(UICamera.currentTouchID).totalDelta;
        // A swipe counts when it moves less than 100 sideways and more than 60 down, and this slot
        // is above downBoard.
        if (Math.Abs(delta.x) < boardX)
        {
            if (transform.position.y > downBoard && delta.y < upBoardY)
            {
                OnSlideGrabEvent();
            }
        }
    }

    void OnSlideGrabEvent()
    {
        // The slot manager two levels up holds every slot on the line.
        var parentSlotManager = transform.parent.parent;
        var slotControllers = parentSlotManager.GetComponentsInChildren<SlotController>();
        for (int i = 0; i < slotControllers.Length; i++)
        {
            // Keeps only slots below this one and above downBoard, and the item in each one's
            // first child.
            if (slotControllers[i].transform.position.y < transform.position.y)
            {
                if (slotControllers[i].transform.position.y > downBoard)
                {
                    selectAllslot.Add(slotControllers[i].transform);
                    if (slotControllers[i].transform.childCount > 0)
                    {
                        var trash = slotControllers[i].transform.GetChild(0).GetComponent<TrashItem>();
                        if(trash != null)
                        {
                            trashItems.Add(trash);
                        }
                    }
                }
            }
        }
        // Nothing below: fall back to the lowest item on the line.
        if (trashItems.size == 0)
        {
            LastElementGoToTrashBin();
        }
        else
        {
            FindFirstElemet();
        }
    }

    bool isGoBin = false;

    BetterList<TrashItem> trashItems = new BetterList<TrashItem>();

    BetterList<TrashItem> trashItemsNew = new BetterList<TrashItem>();

    BetterList<Transform> selectAllslot = new BetterList<Transform>();

    /// <summary>
    /// Walks the slots in the order GetComponentsInChildren gave them and stops at the first item
    /// of another type; isGoBin is set either way, letting Update start stacking.
    /// </summary>
    void FindAllGoDownItems(TrashItem firstItem)
    {
        for (int i = 0; i < selectAllslot.size; i++)
        {
            if (selectAllslot[i].position.y < firstItem.transform.position.y)
            {
                if (selectAllslot[i].position.y > downBoard)
                {
                    if (selectAllslot[i].childCount > 0)
                    {
                        var trash = selectAllslot[i].GetChild(0).GetComponent<TrashItem>();
                        if (trash != null)
                        {
                            if(trash.configurate.typeOfTrash == firstItem.configurate.typeOfTrash)
                            {
                                trashItemsNew.Add(trash);
                            }
                            else
                            {
                                isGoBin = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
        isGoBin = true;
    }

    void FindFirstElemet()
    {
        firstItem = ReturnFirstElement();
        FindAllGoDownItems(firstItem);
        MoveTrashItemToBin(firstItem.gameObject);
    }

    TrashItem ReturnFirstElement()
    {
        int nearestIndex = 0;
        // Items lie below, so the gap is positive and the smallest is the closest: with this slot
        // at 0.5, items at 0.2 and -0.3 give 0.3 and 0.8, so 0.2 is picked. The pick is removed
        // from trashItems.
        float nearestGap = this.transform.position.y - trashItems[nearestIndex].transform.position.y;
        for (int i = 1; i < trashItems.size; i++)
        {
            float gap = this.transform.position.y - trashItems[i].transform.position.y;
            if (gap < nearestGap)
            {
                nearestGap = gap;
                nearestIndex = i;
            }
        }
        var trashItem = trashItems[nearestIndex];
        trashItems.RemoveAt(nearestIndex);
        return trashItem;
    }

    /// <summary>
    /// Picks, over all slots below y 0.8, the item at the lowest position, wherever this slot is.
    /// </summary>
    void LastElementGoToTrashBin()
    {
        var parentSlotManager = transform.parent.parent;
        var slotControllers = parentSlotManager.GetComponentsInChildren<SlotController>();

        TrashItem element = null;

        for (int i = 0; i < slotControllers.Length; i++)
        {
            if (slotControllers[i].GetComponentInChildren<TrashItem>() != null)
            {
                if (slotControllers[i].transform.position.y < 0.8f)
                {
                    if (element == null || element.transform.position.y > slotControllers[i].transform.position.y)
                    {
                        element = slotControllers[i].GetComponentInChildren<TrashItem>();
                    }
                }
            }
        }
        if (element != null)
        {
            MoveTrashItemToBin(element.gameObject);
        }
    }

    void MoveTrashItemToBin(GameObject trash)
    {
        // Reparenting to the slot manager empties the slot, which heap splitting then treats as
        // free.
        trash.transform.parent = this.transform.parent.parent;
        trash.GetComponent<TrashItem>().CurrentState = ItemState.Slide;
        // World-space tween to y -1.2 at the same x; ignoreTimeScale false freezes it with the
        // game.
        var tween = TweenPosition.Begin(trash, timeMoveInTrshBin, new Vector3(trash.transform.position.x, -1.2f), true);
        tween.ignoreTimeScale = false;
        EventDelegate.Add(tween.onFinished, EnableCollider, true);
    }

    void EnableCollider()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The collider stays off outside y -1 to 0.9.
        if (transform.position.y < -1f || transform.position.y > 0.9f)
        {
            thisCollder.enabled = false;
        }
        else
        {
            if (thisCollder.enabled == false)
            {
                thisCollder.enabled = true;
            }
        }


        if (isGoBin == true && firstItem != null)
        {
            if (indexSlideItems < trashItemsNew.size)
            {
                // Once the falling item reaches an item's height, that item becomes its child at
                // its center with its collider off, so only firstItem's collider meets the bin and
                // GameController scores the stack; at most one item joins per frame.
                if (firstItem.transform.position.y <= trashItemsNew[indexSlideItems].transform.position.y)
                {
                    if (firstItem != trashItemsNew[indexSlideItems])
                    {
                        trashItemsNew[indexSlideItems].transform.parent = firstItem.transform;
                        trashItemsNew[indexSlideItems].transform.localPosition = Vector3.zero;
                        trashItemsNew[indexSlideItems].GetComponent<BoxCollider2D>().enabled = false;
                    }                

                    indexSlideItems++;
                }
            }
        }
    }
    #endregion
}
