// Stand-in for the Facebook plugin (FacebookAndroid): init only logs.
using UnityEngine;

public static class FacebookAndroid
{
	public static void init(bool printKeyHash)
	{
		Debug.Log("FacebookAndroid.init");
	}
}
