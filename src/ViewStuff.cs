/*
 * Broadcasts itself as "ShowTittle" when enabled, and again whenever NGUI localization changes, so
 * listeners can apply its title settings.
 */
using UnityEngine;

public class ViewStuff : MonoBehaviour {

	public bool isTitle=false;
	public bool isCoins=false;
	public bool trasherOn=false;
	public string title=string.Empty;

	void OnEnable()
	{
		Messenger.Broadcast("ShowTittle",this);
	}
	private void OnLocalize()
	 {		
		Messenger.Broadcast("ShowTittle",this);
	}
}
