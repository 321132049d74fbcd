/*
 * On start, logs a message and initialises the Android Facebook plugin.
 */
using UnityEngine;

public class FacebookController : MonoBehaviour
{
	void Start()
	{
		Debug.Log("InitFacebookController");
		FacebookAndroid.init( true );
	}
}
