/*
 * Every read, write and Save passes unchanged to Unity's PlayerPrefs. A getter without a default
 * gives PlayerPrefs' own default for a missing key. Values that are set can be read at once and
 * reach storage through Save or the engine's write on quit.
 */
using UnityEngine;

/// <summary>
/// The single door to PlayerPrefs used by the game's scripts.
/// </summary>
public static class PlayerPrefsExt {
	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}

	public static string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}

	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static void Save() {
		PlayerPrefs.Save();
	}
}
