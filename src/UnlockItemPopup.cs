/*
 * Fills the unlock popup for a bought Product and picks the layout from its sku: a bin, a heart or
 * a trash item. Bin and item products name their TrashType in subType, and each layout reads its
 * numbers from the bin, heart or trash item managers. An sku matching none of the three leaves the
 * popup unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UnlockItemPopup : Popup
{
	public UISprite itemIcon;
	public UILabel typeDescr;
	public UILabel typeItem;
	public UISprite typeItemIcon;
	public UILabel scoreItemDescr;
	public UILabel scoreItem;
	public UISprite scoreIcon;
	public UILabel coinsDescr;
	public UILabel coinsItem;
	public UILabel plusCapacityLabel;
	public UISprite typeOfBin;
	public UILabel capacityBin;
	public UISprite capacityBackround;
	public UILabel titleDescription;
	private Dictionary<TrashType,Color32> colorCapacityBackground=new Dictionary<TrashType, Color32>();

	/// <summary>
	/// Must run at most once per popup instance, because Dictionary.Add throws on a key that is
	/// already present.
	/// </summary>
	private void InitializeColor(){
		colorCapacityBackground.Add(TrashType.Food, new Color32(71,134,24,255));
		colorCapacityBackground.Add(TrashType.Glass, new Color32(24,114,141,255));
		colorCapacityBackground.Add(TrashType.Metal, new Color32(54,52,80,255));
		colorCapacityBackground.Add(TrashType.Paper, new Color32(119,107,24,255));
		colorCapacityBackground.Add(TrashType.Plastic, new Color32(140,47,134,255));
	}

	public void ShowUnlockedItem(Product productItem)
	{
		// The order of the checks matters: an sku containing both "bin" and "item" gets the bin
		// layout.
		if(productItem.sku.Contains("bin")){
			InitializeColor();
			// Enum.Parse is case-sensitive here and throws when subType is not a TrashType name.
			TrashType binType=(TrashType) Enum.Parse(typeof(TrashType),productItem.subType);
			ShowBinItem(binType);
		}else if(productItem.sku.Contains("heart")){
			ShowHeart();
		}else if(productItem.sku.Contains("item")){
			TrashType trashType=(TrashType) Enum.Parse(typeof(TrashType),productItem.subType);
			ShowTrashItem(trashType);
		}
	}

	private void ShowTrashItem(TrashType typeOfTrash){
		TrashItemConfig config=TrashItemManager.Instance.GetConfigTrashItem(typeOfTrash);
		titleDescription.text=Localization.Get("lblTrashItemUnlock");
		typeItem.text=Localization.Get(typeOfTrash.ToString().ToUpper());
		typeItemIcon.spriteName="iconUpgrade_"+typeOfTrash.ToString();
		scoreItemDescr.text=Localization.Get("lbScore")+":";		
		typeDescr.text=Localization.Get("lbType")+":";
		coinsDescr.text=Localization.Get("lbCoins")+":";
		// Toxic and Heap items leave the score and coin labels as they were; other types derive
		// both values from config.coins through GameSettings.
		if(typeOfTrash!=TrashType.Toxic && typeOfTrash!=TrashType.Heap){
			scoreItem.text=GameSettings.Instance.GetItemScore(config.coins).ToString();
			coinsItem.text=GameSettings.Instance.GetItemCoins(config.coins).ToString();
		}
		itemIcon.spriteName=config.spriteName;
	}
	
	private void ShowHeart(){
		typeItem.text=Localization.Get("lbLife");
		typeItemIcon.spriteName="heart_item01";
		titleDescription.text=Localization.Get("lblHeartItemUnlock");
		
		// The score slot shows a heart sized like the type icon, and its label shows
		// HeartsManager's lives under the "Max" caption.
		scoreIcon.height=typeItemIcon.height;
		scoreIcon.width=typeItemIcon.width;
		scoreIcon.spriteName="heart_item01";
		
		typeDescr.text=Localization.Get("lbType")+":";
		scoreItemDescr.text=Localization.Get("lbMax")+":";		
		
		scoreItem.text=HeartsManager.Instance.GetLives().ToString();
		itemIcon.spriteName="heart_item01";
		
		coinsItem.gameObject.SetActive(false);		
	}
	
	private void ShowBinItem(TrashType binType){
		int mainCapacity=BinItemsManager.Instance.GetMainBinCapacity(binType);
		int plusCapacity=BinItemsManager.Instance.GetPlusBinCapacity(binType);
		typeItem.text=Localization.Get(binType.ToString().ToUpper());
		typeItemIcon.spriteName="iconUpgrade_"+binType.ToString();
		titleDescription.text=Localization.Get("lblBinItemUnlock");
		
		scoreIcon.height=150;
		scoreIcon.width=150;
		scoreIcon.spriteName=binType.ToString().ToLower()+"_bin_01";
		
		scoreItemDescr.text=Localization.Get("lbCapacity")+":";		
		typeDescr.text=Localization.Get("lbType")+":";
		typeOfBin.spriteName="iconUpgrade_"+binType.ToString();
		typeOfBin.gameObject.SetActive(true);
		plusCapacityLabel.gameObject.SetActive(true);
		// A plus capacity of 99 or more counts as unlimited. The plus label then shows "8" rotated
		// 90 degrees at size 120, so it appears as a sideways eight.
		if(plusCapacity>=99){
			scoreItem.text=Localization.Get("lbUnlim");
			plusCapacityLabel.transform.rotation=Quaternion.Euler(0,0,90);
			plusCapacityLabel.fontSize=120;
			plusCapacityLabel.text="8";
		}else{
			// Otherwise the total is main plus plus capacity; for example, main 10 and plus 5 give
			// score "15", plus label "+5" and capacity "0/15".
			capacityBin.gameObject.SetActive(true);
			capacityBackround.color=colorCapacityBackground[binType];
			scoreItem.text=(mainCapacity+plusCapacity).ToString();
			plusCapacityLabel.text="+"+plusCapacity.ToString();
			capacityBin.text="0/"+(mainCapacity+plusCapacity).ToString();
		}
		itemIcon.spriteName="Bin"+binType.ToString()+"_1_Back";
		itemIcon.width=391;
		coinsItem.gameObject.SetActive(false);
	}
	
	public void ClosePopup()
	{
		PopupStack.Instance.ClosePopup();
	}
}
