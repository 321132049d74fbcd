/*
 * Keeps the trash item catalogue read from the JSON asset ItemsCash/TrashItems and the subset the
 * player may spawn: items of bought shop products plus every item not sold in the shop. Gameplay
 * sets isMakeHeap or isMakeToxic to ask for one special item, GetConfigTrashItem picks a random
 * item of the matching kind, and SetItem adds a newly bought item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrashItemManager
{
    private static TrashItemManager _instance;
    private List<TrashItemConfig> _trashItems =new List<TrashItemConfig>();
    private List<TrashItemConfig> availableTrashItems = new List<TrashItemConfig>();
    public bool isMakeHeap;
    public bool isMakeToxic;
    /// <summary>
    /// Creates and loads the manager on first access, which needs ShopManager.Instance and the text
    /// asset to be available then.
    /// </summary>
    public static TrashItemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Instantiate();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each call builds a fresh instance, so items added through SetItem are lost.
    /// </summary>
    public static void Instantiate()
    {
        _instance = new TrashItemManager();
        _instance.Load();
    }

    private void Load()
    {
        _trashItems.Clear();
        TextAsset textAsset = Resources.Load("ItemsCash/TrashItems", typeof(TextAsset)) as TextAsset;
        _trashItems = MiniJsonExtensions.toList<TrashItemConfig>(MiniJsonExtensions.arrayListFromJson(textAsset.text));

        Product[] boughtProducts = ShopManager.Instance.GetBougtProducts();
       
        TrashItemConfig trashItem = null;
        foreach (Product product in boughtProducts)
        {
            if (product.items != null)
            {
                foreach (Item item in product.items)
                {
                    trashItem = _trashItems.Find(t => t.sku == item.sku);
                    if (trashItem != null)
                    {
                        availableTrashItems.Add(trashItem);
                    }
                }
            }
        }

        // An item can be listed twice, for example when it is bought and also not in the shop,
        // which doubles its chance in the random pick.
        availableTrashItems.AddRange(_trashItems.FindAll(t => !t.isInShop));
    }

    public void SetItem(string sku)
    {
        // Adds the first catalogue item with this sku. An unknown sku adds nothing.
        TrashItemConfig trashItem = _trashItems.Find(i => i.sku == sku);
        if (trashItem != null)
        {
            availableTrashItems.Add(trashItem);
        }
    }

    public TrashItemConfig GetConfigTrashItem()
    {
        List<TrashItemConfig> tempTrashItem;
        // The flags are one-shot: heap wins when both are set, and toxic then stays set for the
        // next call.
        if (isMakeHeap)
        {
            isMakeHeap = false;
            tempTrashItem = availableTrashItems.FindAll(t => t.typeOfTrash == TrashType.Heap);
        }
        else if (isMakeToxic)
        {
            isMakeToxic = false;
            tempTrashItem = availableTrashItems.FindAll(t => t.typeOfTrash == TrashType.Toxic);
        }
        else
        {
            tempTrashItem = availableTrashItems.FindAll(t => t.typeOfTrash != TrashType.Toxic && t.typeOfTrash != TrashType.Heap);
        }
        // The int Range excludes its maximum, so 3 matches give an index from 0 to 2; the chosen
        // list must not be empty.
        return tempTrashItem[UnityEngine.Random.Range(0, tempTrashItem.Count)];
    }

    public TrashItemConfig GetConfigTrashItem(TrashType typeOfTrash)
    {
        List<TrashItemConfig> tempTrashItem = availableTrashItems.FindAll(t => t.typeOfTrash == typeOfTrash);
        // Returns the last matching item, not a random one, and needs at least one match.
        return tempTrashItem[tempTrashItem.Count - 1];
    }
}
