// Stand-in for the Unity engine: log, resources, player prefs, camera, screen and application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text = "") { this.text = text; }
		public string text { get; private set; }
	}

	// Text files under Resources/ beside the assembly, whatever their extension; audio is a blank placeholder.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(AudioClip)) return new AudioClip { nm = Path.GetFileName(path) };
			var dir = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources", Path.GetDirectoryName(path));
			if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
			var f = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(x => x).FirstOrDefault();
			return f == null ? null : new TextAsset(File.ReadAllText(f)) { nm = Path.GetFileNameWithoutExtension(f) };
		}
	}

	// Kept in memory, loaded on first use from FilePath, written there on Save.
	public static class PlayerPrefs
	{
		public static string FilePath = "playerprefs.json";
		static Dictionary<string, object> d;
		static string from;

		static Dictionary<string, object> D
		{
			get
			{
				if (d != null && from == FilePath) return d;
				d = new Dictionary<string, object>();
				from = FilePath;
				if (File.Exists(from))
					foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(from)))
						d[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
				return d;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return D.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return D.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { D[key] = value; }
		public static void SetString(string key, string value) { D[key] = value; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteAll() { D.Clear(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 here, while Unity reports the real screen's size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	// Orthographic camera over the screen's pixels: 1 world unit = half the screen's height, centre 0.
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		/// <summary>
		/// Ignores the camera's transform, its orthographic size and the point's z, all of which
		/// Unity's method uses.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = Screen.height / 2f;
			return new Vector3((p.x - Screen.width / 2f) / u, (p.y - u) / u, 0);
		}
	}

	public enum SystemLanguage { English, French, German, Portuguese, Russian, Spanish, Ukrainian, Unknown }

	public static class Application
	{
		/// <summary>
		/// A settable field here, while Unity's is a read-only property giving the device's
		/// language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
	}
}
