/*
 * Shows one upgrade line with several levels, one Product per level, and a click buys the first
 * level not yet bought. UpdateInfo walks the products in order, marks each slot bought or buyable,
 * and takes the description and internal price from the first unbought product. If every level is
 * bought, it hides the price and shows the max-level note.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
	public UISprite icon;
	public UISprite[] boughtList;
	public GameObject[] canBuyList;
	public UILabel nameTitle;
	public UILabel description;
	public UILabel descriptionFirst;
	public GameObject price;
	public GameObject allBought;
	private Product buyProduct;
	
	public UpgradeItem UpdateInfo(BetterList<Product> products)
	{
		bool isItemReadyToBuy=false;
		// Slots are indexed like the products, so boughtList and canBuyList need at least
		// products.size entries. icon and nameTitle are overwritten on each pass and end with the
		// last product's image and title.
		for(int i=0;i<products.size;i++){
			icon.spriteName=products[i].image;
			nameTitle.text=Localization.Get(products[i].title);
			canBuyList[i].SetActive(!ShopManager.Instance.IsProductBought(products[i].sku, true));
			boughtList[i].gameObject.SetActive(ShopManager.Instance.IsProductBought(products[i].sku, true));
			// For levels bought, bought, unbought, unbought, the product at index 2 becomes
			// buyProduct and supplies the description and price.
			if(!ShopManager.Instance.IsProductBought(products[i].sku, true) && !isItemReadyToBuy){
				description.text=LocalizationDescription(products[i].description);
				price.GetComponentInChildren<UILabel>().text=products[i].internalPrice+"";
				isItemReadyToBuy=true;
				buyProduct=products[i];
			}			
		}
		if(!isItemReadyToBuy)
		{
			price.SetActive(false);
			allBought.SetActive(true);
			// When every level is bought, a click passes null to Purchase.
			buyProduct=null;	
			descriptionFirst.text=Localization.Get("lblMaxLevelReached");
		}else{
			allBought.SetActive(false);
			descriptionFirst.text=Localization.Get("lblNextLevel");
		}
		EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnPurchaseProductEvent));
		return this;
	}
	
	/// <summary>
	/// Checks the keywords in a fixed order and replaces only the first one found. "Coins"
	/// descriptions also get the localized constEarn prefix.
	/// </summary>
	string LocalizationDescription(string text)
	{
		if(text.Contains("lives")){
			return text.Replace("lives",Localization.Get("lives"));
		}else if(text.Contains("Coins")){
			return Localization.Get("constEarn")+" "+text.Replace("Coins",Localization.Get("Coins"));
		}else if(text.Contains("Capacity")){
			return text.Replace("Capacity",Localization.Get("Capacity"));
		}else if(text.Contains("Unlimited")){
			return text.Replace("Unlimited",Localization.Get("lbUnlim"));
		}
		return text;
	}
	
	public void OnPurchaseProductEvent()
	{		
		ShopManager.Instance.Purchase(buyProduct);
	}
	
}
