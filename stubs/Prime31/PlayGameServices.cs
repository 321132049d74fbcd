// Stand-in for the Play Game Services plugin: the share dialog only logs what would be shared.
using UnityEngine;

public static class PlayGameServices
{
	public static void showShareDialog(string prefillText, string urlToShare)
	{
		Debug.Log("PlayGameServices share: " + prefillText + " " + urlToShare);
	}
}
