/// <summary>
/// Totals kept by AchievementsManager, each under its own name in PlayerPrefs.
/// </summary>
public enum AchievementParameters {
	COLLECTED_COINS,
	REMOVED_BATTERIES
}
