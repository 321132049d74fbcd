/// <summary>
/// Lazy singleton. Each parameter's running total lives in PlayerPrefs under the parameter's name.
/// </summary>
public class AchievementsManager {
	private static AchievementsManager _instance;

	public static AchievementsManager Instance {
		get {
			if(_instance == null)
				_instance = new AchievementsManager();
			return _instance;
		}
	}

	public void IncrementParameterValue(AchievementParameters parameter, int amount) {
		string key = parameter.ToString();
		PlayerPrefsExt.SetInt(key, PlayerPrefsExt.GetInt(key, 0) + amount);
	}
}
