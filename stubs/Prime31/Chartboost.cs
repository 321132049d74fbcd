// Stand-in for the Chartboost ad plugin: no ads are shown; each requested interstitial is counted,
// logged and closes at once (didFinishInterstitialEvent).
using System;
using UnityEngine;

#pragma warning disable 67 // the stand-in never caches, so the cache events are never raised
namespace Prime31
{
	public static class Chartboost
	{
		public static event Action<string, string> didFinishInterstitialEvent;
		public static event Action<string, string> didFailToCacheInterstitialEvent;
		public static event Action<string> didCacheInterstitialEvent;

		/// <summary>Interstitials requested so far (tests read and reset it).</summary>
		public static int interstitialsShown;

		public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
		{
			Debug.Log("Chartboost.init " + androidAppId);
		}

		public static void showInterstitial(string location)
		{
			interstitialsShown++;
			Debug.Log("Chartboost interstitial #" + interstitialsShown + " at " + location);
			if (didFinishInterstitialEvent != null)
				didFinishInterstitialEvent(location, "closed");
		}
	}
}
