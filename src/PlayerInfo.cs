/// <summary>
/// Lazy singleton over PlayerPrefs: every value is read and written there. Takes the balance
/// announced with "OnBalance" and counts the earlier launches under "SessionLaunches".
/// </summary>
public class PlayerInfo {
	private static PlayerInfo _instance;

	public static PlayerInfo Instance {
		get {
			if(_instance == null)
				_instance = new PlayerInfo();
			return _instance;
		}
	}

	PlayerInfo() {
		Messenger.AddListener<int, bool>("OnBalance", OnBalance);
		Set("SessionLaunches", PlayerPrefsExt.GetInt("SessionLaunches", -1) + 1);
	}

	public int Score {
		get { return PlayerPrefsExt.GetInt("Score", 0); }
		set { Set("Score", value); }
	}

	public int BestScore {
		get { return PlayerPrefsExt.GetInt("BestScore", 0); }
		set { Set("BestScore", value); }
	}

	public int Balance {
		get { return PlayerPrefsExt.GetInt("Balance", 0); }
		set { Set("Balance", value); }
	}

	public int BalanceInGames {
		get { return PlayerPrefsExt.GetInt("BalanceInGames", 0); }
		set { Set("BalanceInGames", value); }
	}

	public int GamesPlayed {
		get { return PlayerPrefsExt.GetInt("GamesPlayed", 0); }
		set { Set("GamesPlayed", value); }
	}

	void Set(string key, int value) {
		PlayerPrefsExt.SetInt(key, value);
		PlayerPrefsExt.Save();
	}

	public void SetScores(int score, int bestScore) {
		PlayerPrefsExt.SetInt("Score", score);
		Set("BestScore", bestScore);
	}

	/// <summary>
	/// bestScore -1 keeps the stored best; gameCoins is what the last round earned. The prefs are
	/// written to storage once, with the last value.
	/// </summary>
	public void SetData(int coins, int balanceInGames, int score, int bestScore, int gameCoins) {
		PlayerPrefsExt.SetInt("Balance", coins);
		PlayerPrefsExt.SetInt("BalanceInGames", balanceInGames);
		PlayerPrefsExt.SetInt("Score", score);
		if(bestScore != -1)
			PlayerPrefsExt.SetInt("BestScore", bestScore);
		Set("GameCoins", gameCoins);
	}

	void OnBalance(int balance, bool flag) {
		Balance = balance;
	}
}
