/*
 * Picks the localization language at startup and cycles through the localization files on request,
 * keeping the choice in PlayerPrefsExt under "CurrentLanguage". If nothing is stored yet, Awake
 * first tries to match the device language. Otherwise it restores the stored name, or the first
 * file's name when the key is absent. SetLocaliz applies a name, records the file's list position
 * and saves the choice. ChoseNextLanguage steps to the next file and broadcasts the new name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetLocalization : MonoBehaviour 
{
	[System.Serializable]
	public class ListLocalizationFiles
	{
		public TextAsset localizationFile =  new TextAsset();
	}

	public List<ListLocalizationFiles>	localizationList = new List<ListLocalizationFiles>(0);

	/// <summary>
	/// Position of the current file in localizationList; ReturnLocalization() advances it and wraps
	/// it to 0.
	/// </summary>
	private int activeIndex;
	//Dictionary for determining local language of user's smartphones
	private readonly Dictionary<SystemLanguage, string> systemLanguages = new Dictionary<SystemLanguage, string>
	{
		{SystemLanguage.English, "en"},		
		{SystemLanguage.Russian, "ru"},
		{SystemLanguage.German, "de"},
		{SystemLanguage.Ukrainian, "uk"},
		{SystemLanguage.Portuguese, "pt"},
		{SystemLanguage.Spanish, "es"}
	};

	void Awake ()
	{
		// "no" marks that no language has been saved. If the device language matches no file,
		// SetDefaultLanguage returns false and the stored-or-first-file fallback below runs.
		if (PlayerPrefsExt.GetString("CurrentLanguage", "no") == "no")
		{
			if (SetDefaultLanguage())
				return;
		}
		SetLocaliz(PlayerPrefsExt.GetString("CurrentLanguage", ReturnLocalization(0)));
	}

	void SetLocaliz(string lang)
	{
		Localization.language = lang;
		// Becomes -1 when no file's asset name equals lang; the next ReturnLocalization() call
		// then increments it to 0 and picks the first file.
		activeIndex = localizationList.FindIndex(l => l.localizationFile.name == lang);
		PlayerPrefsExt.SetString("CurrentLanguage", lang);
		PlayerPrefsExt.Save();
	}

	public void ChoseNextLanguage()
	{
		string language = ReturnLocalization();
		SetLocaliz(language);
		Messenger.Broadcast("OnLanguageChanged",language);
	}

	string ReturnLocalization()
	{
		// The call picks the file after the active one. With three files and the first active the
		// order is 1, 2, 0, 1 and so on.
		if (++activeIndex >= localizationList.Count) 
		{
			return localizationList[activeIndex = 0].localizationFile.name;
		} 
		else
		{
			return localizationList[activeIndex].localizationFile.name;
		}
	}

	/// <summary>
	/// Returns null when index is past the end, for example index 0 with an empty list.
	/// </summary>
	string ReturnLocalization(int index)
	{
		if(index<localizationList.Count){
			return localizationList[index].localizationFile.name;
		}else{
			return null;
		}
	}
	
	/// <summary>
	/// Switches Localization.language to each file in turn and compares its "constlanguage" entry
	/// with the code for the device language; the first match is applied and saved. With no match,
	/// Localization.language is left on the last file tried until Awake sets it again.
	/// </summary>
	bool SetDefaultLanguage()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		if (systemLanguages.ContainsKey(systemLanguage))
		{
			for (int i = 0; i < localizationList.Count; i++) 
			{
				Localization.language = localizationList[i].localizationFile.name;
				if (Localization.Get("constlanguage") == systemLanguages[systemLanguage])
				{
					SetLocaliz(localizationList[i].localizationFile.name);
					return true;
				}
			}
		}
		return false;
	}
}
