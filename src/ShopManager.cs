using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton over the "ItemsCash/Products" catalogue. Bought skus are kept in PlayerPrefs as
/// "Bought_" + sku = 1; products without any price are owned from the start.
/// </summary>
public class ShopManager {
	private static ShopManager _instance;
	public List<Product> products = new List<Product>();

	public static ShopManager Instance {
		get {
			if(_instance == null) {
				_instance = new ShopManager();
				_instance.Load();
			}
			return _instance;
		}
	}

	void Load() {
		TextAsset file = Resources.Load("ItemsCash/Products", typeof(TextAsset)) as TextAsset;
		products = MiniJsonExtensions.toList<Product>(MiniJsonExtensions.arrayListFromJson(file.text));
	}

	bool IsFree(Product product) {
		return product.internalPrice <= 0 && product.externalPrice.quantity <= 0;
	}

	public Product[] GetBougtProducts() {
		return products.FindAll(p => IsProductBought(p.sku, true)).ToArray();
	}

	/// <summary>
	/// withFree: a product owned from the start counts as bought.
	/// </summary>
	public bool IsProductBought(string sku, bool withFree) {
		Product product = products.Find(p => p.sku == sku);
		if(withFree && product != null && IsFree(product))
			return true;
		return PlayerPrefsExt.GetInt("Bought_" + sku, 0) == 1;
	}

	/// <summary>
	/// Pays in coins from the balance, or through the billing store for a real-money price, then
	/// hands the product on and marks it bought (coin packs stay buyable). A new balance goes
	/// through "OnBalance", which PlayerInfo stores and the round's controller takes. A purchase
	/// that can't be paid changes nothing. The product is handed on before it is marked, so a
	/// manager loaded by the hand-on doesn't count it twice.
	/// </summary>
	public void Purchase(Product product) {
		if(product == null || IsProductBought(product.sku, true))
			return;
		if(product.internalPrice > 0) {
			if(PlayerInfo.Instance.Balance < product.internalPrice)
				return;
			Messenger.Broadcast("OnBalance", PlayerInfo.Instance.Balance - product.internalPrice, false);
		} else if(!BillingStore.Purchase(product.sku)) {
			return;
		}
		if(product.sku.Contains("bin")) {
			foreach(Item item in product.items)
				BinItemsManager.Instance.SetItem(item.sku);
		} else if(product.sku.Contains("heart")) {
			HeartsManager.Instance.SetItem(product);
		} else if(product.sku.Contains("item")) {
			foreach(Item item in product.items)
				TrashItemManager.Instance.SetItem(item.sku);
		} else if(product.sku.Contains("coins")) {
			int balance = PlayerInfo.Instance.Balance;
			foreach(Item item in product.items)
				balance += item.quantity;
			Messenger.Broadcast("OnBalance", balance, false);
			return;
		} else if(product.sku.Contains("noads")) {
			PlayerPrefsExt.SetInt("NoAdsBouth", 1);
			Messenger.Broadcast("PurchaseNoAdsComplete");
		}
		PlayerPrefsExt.SetInt("Bought_" + product.sku, 1);
		PlayerPrefsExt.Save();
	}
}
