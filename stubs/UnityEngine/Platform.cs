// Stand-in for Unity's platform services: Application, QualitySettings, PlayerPrefs (a JSON file), Screen, SystemInfo, Debug, Resources, SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android }

	public static class Application
	{
		static string dataPath;
		/// <summary>
		/// The platform is fixed at Android, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string bundleIdentifier = "com.example.survival";
		public static bool isQuitting;
		public static string persistentDataPath
		{
			get
			{
				dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}
		/// <summary>
		/// Quit only sets the flag and broadcasts OnApplicationQuit. Nothing exits, where a Unity
		/// player would close.
		/// </summary>
		public static void Quit() { isQuitting = true; Engine.Broadcast("OnApplicationQuit"); }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
	}

	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, string> prefs;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}
		/// <summary>
		/// Every set writes the whole file at once. Unity keeps changes in memory until Save or a
		/// normal quit.
		/// </summary>
		static void Set(string key, string v) { Prefs[key] = v; Save(); }
		static string Get(string key, char kind) => Prefs.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(1) : null;
		public static void SetInt(string key, int value) => Set(key, "i" + value);
		public static void SetString(string key, string value) => Set(key, "s" + value);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed, unlike Unity's, which follows the device and window.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class SystemInfo
	{
		public static bool supportsRenderTextures => true;
		public static string deviceUniqueIdentifier
		{
			get
			{
				string p = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(p)) File.WriteAllText(p, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(p);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? ""), n = Path.GetFileName(path);
			if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir).Any(f => Path.GetFileNameWithoutExtension(f) == n || Path.GetFileName(f) == n)) return null;
			// A found file only yields a new empty object of the asked type named after the path.
			// The file's contents are never read, while Unity loads the asset itself.
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = n;
			return o;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.AllObjects().OfType<T>().ToArray();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
