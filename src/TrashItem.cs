/*
 * A single piece of trash on the line. RegenerateItem gives a pooled piece a new config from
 * TrashItemManager and makes it draggable again. A tap on a toxic piece turns it into a coin that
 * flies to the coin counter, where DestroyThisObject pays toxicCoinsPrice through "AddCoins" and
 * returns it to CacheManager. A tap on a heap splits it into cached pieces placed in the nearest
 * empty slots, widening the search up to three times, then returns the heap to the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrashItem : BaseItem
{
    #region Variables
    public UISprite spriteObject;

    private TrashItemConfig _configurate;

    public TrashItemConfig configurate
    {
        get
        {
            return _configurate;
        }
        // Keeps typeOfTrash in step with the config.
        set
        {
            _configurate = value;
            typeOfTrash = _configurate.typeOfTrash;
        }
    }

    public DragDropItem dragDropItem;

    public Collider2D itemCollider;

    public UIEventTrigger itemEventTrigger;

    public UIWidget trashItemWidget;

    private Collider2D[] slotsAround;

    private int depth;

    float timeForCoinFly = 0.3f;

    BetterList<Transform> spawnList = new BetterList<Transform>();
    #endregion

    #region conditions

    public void RegenerateItem()
    {
        configurate = TrashItemManager.Instance.GetConfigTrashItem();
        typeOfTrash = configurate.typeOfTrash;
        spriteObject.spriteName = configurate.spriteName;
        spriteObject.depth = 3;
        dragDropItem.ResetDrag();
        CurrentState = ItemState.Idle;
        // Toxic and heap pieces keep their configured values; others get coins from GetItemCoins
        // and a score computed from those new coins.
        if ((typeOfTrash != TrashType.Toxic) && (typeOfTrash != TrashType.Heap))
        {
            configurate.coins = GameSettings.Instance.GetItemCoins(configurate.coins);
            configurate.score = GameSettings.Instance.GetItemScore(configurate.coins);
        }
        itemCollider.enabled = true;
        dragDropItem.enabled = true;
    }

    public void OnClickEvent()
    {
        if (GameSettings.Instance.debugMode == true)
        {
            Debug.Log("Item tap");
        }
        if (configurate.typeOfTrash == TrashType.Toxic)
        {
            if (GameSettings.Instance.debugMode == true)
            {
                Debug.Log("Toxic tap");
            }
            CurrentState = ItemState.Parking;
            var go = NGUITools.AddChild(transform.parent.gameObject, GameController.Instance.FX_Toxic);
            go.transform.localPosition = Vector3.zero;
            spriteObject.spriteName = "iconCoin";
            // Dragging is disabled so the piece cannot be picked up during its tap animation.
            dragDropItem.enabled = false;
            // Reparenting to the coin counter and drawing at depth 10 keeps the flying coin above
            // the line; the old depth is kept for DestroyThisObject to restore.
            transform.parent = GameController.Instance.spriteCoins;
            EventDelegate.Add(TweenPosition.Begin(gameObject, timeForCoinFly, GameController.Instance.spriteCoins.position, true).onFinished, DestroyThisObject, true);
            depth = spriteObject.depth;
            spriteObject.depth = 10;
            TweenScale.Begin(gameObject, timeForCoinFly, new Vector3(0.2f, 0.2f, 0.2f));
            GameController.Instance.TapOnToxicItem();
            GameSoundManager.Instance.PlaySound("Toxic_tap");
        }
        if (configurate.typeOfTrash == TrashType.Heap)
        {
            if (GameSettings.Instance.debugMode == true)
            {
                Debug.Log("Heap tap");
            }
            CurrentState = ItemState.Parking;
            var go = NGUITools.AddChild(transform.parent.gameObject, GameController.Instance.FX_heap);
            go.transform.localPosition = Vector3.zero;
            dragDropItem.enabled = false;
            // The search radius grows from one to three sprite widths until at least three empty
            // slots turn up; the last search is used even if it finds fewer.
            FindEmptySloatsByRadius(1f);
            if (spawnList.size < 3)
            {
                FindEmptySloatsByRadius(2f);
                if (spawnList.size < 3)
                {
                    FindEmptySloatsByRadius(3f);
                }
            }
            ChoseRandomSlots();            
            CacheManager.Instance.AddItem(gameObject);
            GameController.Instance.TapOnHeapItem();
            GameSoundManager.Instance.PlaySound("Heap_tap");
        }       
    }

    /// <summary>
    /// Runs once, when the coin reaches the counter, and undoes the depth and 0.2 scale so the
    /// pooled object comes back normal.
    /// </summary>
    private void DestroyThisObject()
    {
        GameSoundManager.Instance.PlaySound("Add_Coins");
        Messenger.Broadcast<int>("AddCoins", GameSettings.Instance.toxicCoinsPrice);
        spriteObject.depth  = depth;
        gameObject.GetComponent<TweenScale>().enabled = false;
        gameObject.transform.localScale = Vector3.one;
        CacheManager.Instance.AddItem(gameObject);
    }

    /// <summary>
    /// Radius is in sprite widths: half a width plus radius widths in screen pixels, turned into
    /// world units by the difference of two ScreenToWorldPoint x values; a width of 100 with radius
    /// 2 gives 250 pixels. Only childless SlotController colliders are kept, from at most 100 hits,
    /// and clearing spawnList makes each wider search replace the last.
    /// </summary>
    private void FindEmptySloatsByRadius(float radius)
    {
        slotsAround = new Collider2D[100];
        radius = UICamera.currentCamera.ScreenToWorldPoint(new Vector2((spriteObject.localSize.x / 2) + spriteObject.localSize.x * radius, 0)).x - UICamera.currentCamera.ScreenToWorldPoint(Vector2.zero).x;
        var count = Physics2D.OverlapCircleNonAlloc(new Vector2(this.transform.position.x, this.transform.position.y), radius, slotsAround);
        spawnList.Clear();
        for (int i = 0; i < count; i++)
        {
            if (slotsAround[i].GetComponent<SlotController>() != null)
            {
                if (slotsAround[i].transform.childCount == 0)
                {
                    spawnList.Add(slotsAround[i].transform);
                }
            }
        }
    }

    private void ChoseRandomSlots()
    {
        // The integer Random.Range excludes its maximum, so a heap splits into 2 or 3 pieces, or
        // into as many as there are empty slots found.
        int count = Math.Min(UnityEngine.Random.Range(2, 4), spawnList.size);
        for (int i = 0; i < count; i++)
        {
            var currentGameObject = ReturnNearElement();
            // isMakeHeap is cleared only while NextItem runs and then restored, so the pieces are
            // drawn with it off and a pending heap request stays for later items.
            bool makeHeap = TrashItemManager.Instance.isMakeHeap;
            TrashItemManager.Instance.isMakeHeap = false;
            var item = CacheManager.Instance.NextItem();
            TrashItemManager.Instance.isMakeHeap = makeHeap;
            item.parent = currentGameObject;
            // Each piece starts at the heap's position and slides to the slot center over 0.1 s;
            // the used slot leaves spawnList so no slot takes two pieces.
            item.position = transform.position;
            TweenPosition.Begin(item.gameObject, 0.1f, Vector3.zero);
            item.localScale = Vector3.one;
            spawnList.Remove(currentGameObject);
        }
    }

    /// <summary>
    /// Linear search for the empty slot closest to the heap; spawnList is never empty here because
    /// count is capped by its size.
    /// </summary>
    private Transform ReturnNearElement()
    {
        if (GameSettings.Instance.debugMode == true)
        {
            Debug.Log("Heap transform:" + transform.position.ToString());
        }
        Transform nearest = spawnList[0];
        float nearestDistance = Vector3.Distance(this.transform.position, spawnList[0].position);
        for (int i = 1; i < spawnList.size; i++)
        {
            float distance = Vector3.Distance(this.transform.position, spawnList[i].position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = spawnList[i];
            }
        }
        return nearest;
    }
    #endregion
}
