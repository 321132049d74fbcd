using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds by clip name, one AudioSource per name. Made on first use if the scene
/// holds none.
/// </summary>
public class GameSoundManager : MonoBehaviour {
	private static GameSoundManager instance;
	private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

	public static GameSoundManager Instance {
		get {
			if(instance == null)
				instance = (new GameObject("GameSoundManager")).AddComponent<GameSoundManager>();
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	AudioSource GetSource(string name) {
		AudioSource source;
		if(!sources.TryGetValue(name, out source) || source == null) {
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
			sources[name] = source;
		}
		return source;
	}

	/// <summary>
	/// Plays the clip once at full volume.
	/// </summary>
	public void PlaySound(string name) {
		AudioSource source = GetSource(name);
		source.loop = false;
		source.volume = 1f;
		source.Play();
	}

	/// <summary>
	/// Starts (play true) or stops (false) the clip looping; volume is 0..100.
	/// </summary>
	public void PlaySound(string name, bool play, float volume) {
		AudioSource source = GetSource(name);
		source.loop = true;
		source.volume = volume / 100f;
		if(play)
			source.Play();
		else
			source.Stop();
	}
}
