/*
 * Asks the shared ad manager for an interstitial, optionally after a delay, on start, on re-enable
 * or on view entry when showOnStart is set.
 */
using UnityEngine;
using Prime31;
using System.Collections;

namespace Prime31
{
	public class TriggerChartboost : MonoBehaviour
	{
		public float delay;
		public bool showOnStart = true;

		bool mStarted;

		void Start()
		{
			mStarted = true;

			if (showOnStart)
			{
				ShowAd();
			}
		}


		void OnEnable()
		{
			// On the first activation OnEnable runs before Start, so mStarted stops that first
			// pass from adding a second request to the one Start makes.
			if (mStarted && showOnStart)
			{
				ShowAd();
			}
		}


		void OnViewEnter()
		{
			if (showOnStart)
			{
				ShowAd();
			}
		}

		public void ShowAd()
		{
			StartCoroutine(ShowAdCoroutine(0));
		}
		
		public void ShowAd(int coins)
		{
			StartCoroutine(ShowAdCoroutine(coins));
		}

		IEnumerator ShowAdCoroutine(int coins)
		{
			if (delay > 0)
			{
				yield return new WaitForSeconds(delay);
			}

			CharboostManager.Instance.ShowInterstitial();
		}
	}
}
