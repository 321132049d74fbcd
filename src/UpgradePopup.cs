/*
 * A popup that highlights one upgrade button. After the opening TweenScale finishes, it places a
 * clone of the target above the popup, bounces a hand near positionHeand, and shrinks the original
 * with its press scaling turned off. Clicking the clone runs the original AvailableUpgrade's click
 * and closes the popup. Closing or disabling the popup restores the original's scale and
 * UIButtonScale.
 */
using UnityEngine;

public class UpgradePopup : Popup {
	
	public Transform heand;
	
	private Transform target;
	private GameObject cloneObject;
	private Vector3 positionPosibleItem;
	private AvailableUpgrade curentUpgrade;

	/// <summary>
	/// Only stores the inputs; the visible work waits for the one-shot TweenScale callback, so
	/// without a TweenScale nothing is cloned.
	/// </summary>
	public void ShowUpgrade(Transform tarPosition,int posible,Transform positionHeand,AvailableUpgrade aveilableUpgrade)
	{
		positionPosibleItem=positionHeand.position;
		curentUpgrade=aveilableUpgrade;
		TweenScale ts=gameObject.GetComponent<TweenScale>();
		if (ts != null)
		{
			EventDelegate.Add(ts.onFinished,new EventDelegate.Callback(ShowClone), true);
		}		
		target=tarPosition;
	}

	private void ChangeDepth(UIWidget[] masWidget,int incrementDepth){
		for(int i=0;i<masWidget.Length;i++){
			masWidget[i].depth+=incrementDepth;
		}
	}
	private void ShowClone(){
		if(target!=null){
			// The hand bounces from positionHeand to a point 0.1 left and 0.1 up.
			TweenPositionForHeand(positionPosibleItem,true, new Vector3(positionPosibleItem.x-0.1f,positionPosibleItem.y+0.1f,0));
			// The clone is made a child of this popup. Its own AvailableUpgrade is disabled, its
			// press scaling targets itself, and its click handlers are replaced by ClickOnButton,
			// so only the original upgrade acts.
			cloneObject = NGUITools.AddChild(gameObject, target.gameObject);
			cloneObject.GetComponent<AvailableUpgrade>().enabled=false;
			cloneObject.transform.position=target.position;			
			cloneObject.transform.GetComponent<UIButtonScale>().tweenTarget=cloneObject.transform;
			// Every widget in the clone moves up 4 depth levels, which keeps their order relative
			// to each other.
			ChangeDepth(cloneObject.GetComponentsInChildren<UIWidget>(),4);
			cloneObject.GetComponent<UIButton>().onClick.Clear();
			cloneObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(ClickOnButton));
			target.GetComponent<UIButtonScale>().enabled=false;
			// The original stays shrunk to 0.9 with scaling off until ClosePopup or OnDisable
			// returns it to scale 1.
			target.localScale=new Vector3(0.9f,0.9f,0.9f);
		}
	}
	
	private void ClickOnButton(){
		curentUpgrade.OnClickEvent();
		ClosePopup();
	}

	private void TweenPositionForHeand(Vector3 position,bool isTweenOn,Vector3 newPosition)
	{
		heand.position=position;
		if (isTweenOn)
		{
			TweenPosition tp=TweenPosition.Begin(heand.gameObject,0.5f,newPosition,true);
			tp.ignoreTimeScale=true;
			tp.style=UITweener.Style.PingPong;
		}
	}	

	public void ClosePopup()
	{
		target.GetComponent<UIButtonScale>().enabled=true;
		target.localScale=Vector3.one;
		PopupStack.Instance.ClosePopup();
	}
	
	/// <summary>
	/// Restores the original whenever the popup is disabled, not only through ClosePopup; target
	/// must be set by then.
	/// </summary>
	private void OnDisable(){
		target.GetComponent<UIButtonScale>().enabled=true;
		target.localScale=Vector3.one;
	} 
}
