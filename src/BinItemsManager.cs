/*
 * Lazily creates one shared instance that loads all bin configs from a resource file. It then
 * collects the configs owned through purchased products, or added later by SKU. Capacity queries
 * filter the owned list by trash type.
 */
using UnityEngine;
using System.Collections.Generic;

public class BinItemsManager {
	private static BinItemsManager _instance;
	private List<BinItemConfig> _binItems = new List<BinItemConfig>();
	private List<BinItemConfig> availableBinItems = new List<BinItemConfig>();
	
	public static BinItemsManager Instance {
		get {
			if(_instance == null)
				Instantiate();
			return _instance;
		}
	}
	
	public static void Instantiate() {
		_instance = new BinItemsManager();
		_instance.Load();
	}
	
	void Load() {
		_binItems.Clear();
		TextAsset file = Resources.Load("ItemsCash/BinItems", typeof(TextAsset)) as TextAsset;
		// The JSON list replaces the list cleared above; the owned list is then filled from
		// purchases.
		_binItems = MiniJsonExtensions.toList<BinItemConfig>(MiniJsonExtensions.arrayListFromJson(file.text));
		//adding new binItems
		Product[] bougtProducts = ShopManager.Instance.GetBougtProducts();
		BinItemConfig tempItemConfig = null;
		foreach (var product in bougtProducts) {
			if (product.items != null) {
				foreach (var item in product.items) {
					// Each purchased SKU adds its config; a SKU bought more than once is added
					// more than once.
					tempItemConfig =_binItems.Find (t => t.sku == item.sku);						
					if (tempItemConfig!=null) {
						availableBinItems.Add(tempItemConfig);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unknown SKUs are ignored, and repeats are not checked.
	/// </summary>
	public void SetItem(string sku) {
		BinItemConfig binItem = _binItems.Find (i => i.sku == sku);
		if (binItem != null) {
			availableBinItems.Add(binItem);
		}
	}
	
	/// <summary>
	/// Uses the most recently added owned bin of the type; at least one must be owned, or the index
	/// is -1 and the list throws.
	/// </summary>
	public int GetMainBinCapacity(TrashType typeOfTrash) {
		List<BinItemConfig> ownedBins= availableBinItems.FindAll (i => i.typeOfTrash == typeOfTrash);
		return ownedBins[ ownedBins.Count-1].capacity;
	}
	
	public int GetPlusBinCapacity(TrashType typeOfTrash) {
		List<BinItemConfig> ownedBins = availableBinItems.FindAll(i => i.typeOfTrash == typeOfTrash);
		int plusCapacity = 0; 
		// Starts at index 1, so the first owned bin's extra is not counted: owned extras 0, 5 and
		// 3 give 8.
		for (int i = 1; i < ownedBins.Count; i++) {
			plusCapacity += ownedBins[i].plusCapacity;
		} 
		return plusCapacity;
	}
	
}
