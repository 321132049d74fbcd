/*
 * Fills one store tile from a Product, localizing parts of its title and description, and forwards
 * a click on the tile to ShopManager.Instance.Purchase with that product.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel productTile;
	public GameObject bonus;
	public UILabel price;
	private Product buyProduct;

	public Product BuyProduct {
		get {
			return buyProduct;
		}
	}

	public StoreItem UpdateInfo(Product product)
	{
			icon.spriteName=product.image;
			productTile.text=LocalizationTitle(product.title);
			price.text=product.externalPrice.quantity + " " +product.price_currency;
			bonus.GetComponentInChildren<UILabel>().text=LocalizationDescription(product.description);
			// The bonus badge is shown only when the product has a non-empty description.
			bonus.SetActive(!string.IsNullOrEmpty(product.description));
			buyProduct=product;
			EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnPurchaseProductEvent));
			// A product whose qty is 1 hides its tile right after the tile is filled.
			if(product.qty==1){
				gameObject.SetActive(false);			
			}
		return this;
	}

	/// <summary>
	/// Only the literal word "save" is swapped for its localized text; the rest of the description
	/// stays as given.
	/// </summary>
	string LocalizationDescription(string text)
	{
		if(!string.IsNullOrEmpty(text) && text.Contains("save")){
			return text.Replace("save",Localization.Get("save"));
		}
		return text;
	}

	string LocalizationTitle(string text)
	{
		if(text.Contains("No Ads")){
			return text.Replace("No Ads",Localization.Get("constNoADS"));
		}
		return text;
	}

	public void OnPurchaseProductEvent()
	{		
		ShopManager.Instance.Purchase(buyProduct);
	}
	
}
