using UnityEngine;

/// <summary>
/// Lazy singleton holding the game-wide tuning from the "Settings" resource, loaded once and
/// announced with "SettingsLoaded". The tutorial flags live in PlayerPrefs, so each tutorial shows
/// once per install.
/// </summary>
public class GameSettings : SettingConfig {
	private static GameSettings _instance;

	public bool debugMode;
	public bool isClean;
	// Sprite variants per trash type, named Type_1 .. Type_N.
	public int foodItemQuantity = 1;
	public int glassItemQuantity = 1;
	public int paperItemQuantity = 1;
	public int plasticItemQuantity = 1;
	public int metalItemQuantity = 1;
	public int toxicItemQuantity = 1;
	public int heapItemQuantity = 1;

	public static GameSettings Instance {
		get {
			if(_instance == null) {
				_instance = new GameSettings();
				_instance.Load();
			}
			return _instance;
		}
	}

	void Load() {
		TextAsset file = Resources.Load("Settings", typeof(TextAsset)) as TextAsset;
		FromJson(MiniJsonExtensions.hashtableFromJson(file.text));
		Messenger.Broadcast("SettingsLoaded");
	}

	public bool IsPlayLearnToPlay {
		get { return GetFlag("IsPlayLearnToPlay"); }
		set { SetFlag("IsPlayLearnToPlay", value); }
	}

	public bool IsPlayHeapTutorial {
		get { return GetFlag("IsPlayHeapTutorial"); }
		set { SetFlag("IsPlayHeapTutorial", value); }
	}

	public bool IsPlayToxicTutorial {
		get { return GetFlag("IsPlayToxicTutorial"); }
		set { SetFlag("IsPlayToxicTutorial", value); }
	}

	public bool IsPlayBinTutorial {
		get { return GetFlag("IsPlayBinTutorial"); }
		set { SetFlag("IsPlayBinTutorial", value); }
	}

	public bool IsPlaySlideGrabTutorial {
		get { return GetFlag("IsPlaySlideGrabTutorial"); }
		set { SetFlag("IsPlaySlideGrabTutorial", value); }
	}

	bool GetFlag(string key) {
		return PlayerPrefsExt.GetInt(key, 1) == 1;
	}

	void SetFlag(string key, bool value) {
		PlayerPrefsExt.SetInt(key, value ? 1 : 0);
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// The first "ScoreCoinsBalanse" entry whose coins are at least the given coins, else the last.
	/// With the table in rising order, GetItemCoins of its own result gives that result again.
	/// </summary>
	ScoreCointsConfig GetBalanse(int coins) {
		ScoreCointsConfig entry = scoreCoinsConfig.Find(s => s.coins >= coins);
		return entry != null ? entry : scoreCoinsConfig[scoreCoinsConfig.Count - 1];
	}

	public int GetItemCoins(int coins) {
		return GetBalanse(coins).coins;
	}

	public int GetItemScore(int coins) {
		return GetBalanse(coins).score;
	}
}
