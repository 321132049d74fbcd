/*
 * Keeps one persistent ad manager that decides when Chartboost interstitials may appear. Awake
 * records the first instance, reads the no-ads purchase flag and sets a start-up delay. OnEnable
 * subscribes to the plugin's interstitial events and to Messenger notifications for level end,
 * game over, no-ads purchase and settings load. ShowInterstitial shows an ad only when no-ads was
 * not bought, the cool-down timestamp has passed and the session launch count is high enough. A
 * finished interstitial pushes that timestamp forward by the configured interval.
 */
using UnityEngine;

namespace Prime31
{
	public class CharboostManager : MonoBehaviour
	{
		public string androidAppID = string.Empty;
		public string androidAppSignature = string.Empty;
		public string iOSAppID = string.Empty;
		public string iOSAppSignature = string.Empty;

		static CharboostManager _instance;
		bool isBouthNoads;

		int gamesPlayedCounter;

		public static CharboostManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Timestamp from TimeUtils before which ShowInterstitial does nothing; it is set from the
		/// start-up delay and, after each finished ad, from the ad interval.
		/// </summary>
		private int NextTimeForChartBoost
		{
			get;
			set;
		}
		
		#region MonoBehaviour

		void Awake ()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}

			// The purchase flag is stored as 1 in prefs; any other value, including the default 0,
			// lets ads show.
			isBouthNoads = PlayerPrefsExt.GetInt("NoAdsBouth", 0) == 1;
			NextTimeForChartBoost = GetCurrentTime() + GameSettings.Instance.chartBoostDelayAtStart;
			gamesPlayedCounter = 0;
		}

		void Start()
		{
			Chartboost.init(androidAppID, androidAppSignature, iOSAppID, iOSAppSignature, true);
		}
		
		
		void OnEnable()
		{
			Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
			Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
			Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
			
			
			Messenger.AddListener("OnLevelCompleted", OnLevelCompleted);
			Messenger.AddListener("GameOver", OnLevelCompleted);

			Messenger.AddListener("PurchaseNoAdsComplete", OnPurchaseNoAds);
			Messenger.AddListener("SettingsLoaded", ReloadSettings);
		}
		
		
		void OnDisable()
		{
			Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;
			Chartboost.didFailToCacheInterstitialEvent -= didFailToCacheInterstitialEvent;
			Chartboost.didCacheInterstitialEvent -= didCacheInterstitialEvent;
			
			Messenger.RemoveListener("OnLevelCompleted", OnLevelCompleted);
			Messenger.RemoveListener("GameOver", OnLevelCompleted);

			Messenger.RemoveListener("PurchaseNoAdsComplete", OnPurchaseNoAds);
			Messenger.RemoveListener("SettingsLoaded", ReloadSettings);
		}

		void ReloadSettings()
		{
			// Restarts the start-up delay from now, so newly loaded settings postpone the next ad.
			NextTimeForChartBoost = GetCurrentTime() + GameSettings.Instance.chartBoostDelayAtStart;
		}


		#endregion

		
		public void ShowInterstitial()
		{
			ShowInterstitial( "default" );
		}

		
		public void ShowInterstitial( string name )
		{
			if (GameSettings.Instance.debugMode)
			{
				Debug.Log("Show Chartboost");
			}

			if (isBouthNoads)
			{
				return;
			}

			if (GameSettings.Instance.debugMode)
			{
				Debug.Log("Show isBouthNoads false Chartboost");
			}

			if (GetCurrentTime() < NextTimeForChartBoost)
			{
				return;
			}

			if (GameSettings.Instance.debugMode)
			{
				Debug.Log("Show isBouthNoads false Chartboost ");
			}

			// The +1 counts the current session: with 2 stored launches and a threshold of 3, the
			// ad shows.
			if (PlayerPrefsExt.GetInt("SessionLaunches") + 1 >= GameSettings.Instance.chartBoostSessionStart)
			{
				Chartboost.showInterstitial(name);
			}
		}

		
		void didFailToCacheInterstitialEvent( string location, string reason )
		{
			if (GameSettings.Instance.debugMode)
			{
				Debug.Log( "didFailToCacheInterstitialEvent. Location: " + location + ", reason: " + reason );
			}
		}
		
		
		void didCacheInterstitialEvent( string reason )
		{
			if (GameSettings.Instance.debugMode)
			{
				Debug.Log("didCacheInterstitialEvent. reason: " + reason );
			}
		}

		void didFinishInterstitialEvent( string location, string reason )
		{
			// A finished ad starts the regular cool-down; a request alone does not move it.
			NextTimeForChartBoost = GetCurrentTime() + GameSettings.Instance.chartboostAdTimeInterval;
			gamesPlayedCounter = 0;
		}

		void OnPurchaseNoAds()
		{
			isBouthNoads = PlayerPrefsExt.GetInt("NoAdsBouth", 0) == 1;
		}

		void OnLevelCompleted()
		{
			gamesPlayedCounter ++;
		}

		private int GetCurrentTime()
		{
			return TimeUtils.GetTimeStamp();
		}
	}
}
