/*
 * Installs GoogleSocial as Unity's social platform, signs the user in at start and passes the
 * result to a static callback.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class SocialManager : MonoBehaviour
{
    public static Action<bool> AuthenticationCallback;


    public SocialManager()
	{
    }


    private void Awake()
    {
        // Runs in Awake so Start authenticates against this platform.
        Social.Active = new GoogleSocial();
    }


    private void Start()
    {
        Social.localUser.Authenticate(ProcessAuthentication);
    }


    private void ProcessAuthentication(bool success)
    {
        // With no callback set, the result is dropped.
        if (AuthenticationCallback != null) AuthenticationCallback(success);
    }


    public void ShowShareDialog(string prefillText = null, string urlToShare = null)
    {
        PlayGameServices.showShareDialog(prefillText, urlToShare);
    }
}
