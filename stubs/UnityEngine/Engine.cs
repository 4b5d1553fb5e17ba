// Stand-in for Unity's engine services: Time, Random, Debug, Screen, Application, PlayerPrefs, Input,
// SystemLanguage and the Android Java bridge (java/util/Locale only, answered from .NET's CurrentUICulture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static float value { get { lock (random) return (float)random.Next(0, 1 << 24) / ((1 << 24) - 1); } }
		public static int Range (int min, int max) { lock (random) return max > min ? random.Next(min, max) : min; }
		public static float Range (float min, float max) { return min + (max - min) * value; }
	}

	public static class Debug
	{
		// the player's log: standard error, so that a program's own output stays apart
		public static void Log (object message) { Console.Error.WriteLine(message); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280x720, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		private static string _persistentDataPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Quest1");

		public static int targetFrameRate = -1;
		/// <summary>
		/// Always LinuxPlayer here, whereas Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get { return _persistentDataPath; } }
		public static string loadedLevelName { get; private set; } = string.Empty;

		// stand-in only: the last address OpenURL was given
		public static string openedURL { get; private set; }

		internal static void SetPersistentDataPath (string path)
		{
			_persistentDataPath = path;
			PlayerPrefs.Reload();
		}

		public static void LoadLevel (string name)
		{
			loadedLevelName = name;
			Scene.LoadLevel();
		}

		/// <summary>
		/// Only records the address, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL (string url) { openedURL = url; }
	}

	// kept in a file under persistentDataPath, read back at the next start
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> prefs;
		private static readonly object sync = new object();

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
						prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
				}
				return prefs;
			}
		}

		internal static void Reload () { lock (sync) prefs = null; }

		public static bool HasKey (string key) { lock (sync) return Prefs.ContainsKey(key); }

		public static int GetInt (string key, int defaultValue = 0)
		{
			object v;
			lock (sync) return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			object v;
			lock (sync) return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt (string key, int value) { lock (sync) Prefs[key] = value; }
		public static void SetString (string key, string value) { lock (sync) Prefs[key] = value; }
		public static void DeleteAll () { lock (sync) Prefs.Clear(); }

		/// <summary>
		/// Only Save writes the file here, whereas Unity also writes the prefs when the application
		/// quits.
		/// </summary>
		public static void Save ()
		{
			lock (sync)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
			}
		}
	}

	// the mouse as the host sets it; touch arrives as the mouse
	public static class Input
	{
		private static bool held, wasHeld;
		private static Vector3 position;

		internal static void Set (Vector2 at, bool pressed)
		{
			position = at;
			held = pressed;
		}

		internal static void EndFrame () { wasHeld = held; }

		public static Vector3 mousePosition { get { return position; } }
		/// <summary>
		/// Only button 0 is tracked, so any other button reads as up, whereas Unity also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && !held && wasHeld; }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	// java/util/Locale only: getDefault is .NET's CurrentUICulture, US is en-US,
	// getDisplayLanguage names the language in English, as Java does for Locale.US; Dispose lets the reference go
	public class AndroidJavaObject : IDisposable
	{
		internal CultureInfo locale;

		public void Dispose () { locale = null; }

		public T Call<T> (string methodName, params object[] args)
		{
			if (locale == null || methodName != "getDisplayLanguage")
				throw new NotSupportedException("java/util/Locale." + methodName);
			CultureInfo language = locale.IsNeutralCulture || locale.Parent == CultureInfo.InvariantCulture ? locale : locale.Parent;
			return (T)(object)language.EnglishName;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className)
		{
			// Any class other than java/util/Locale throws here, whereas Unity loads the named
			// Java class.
			if (className != "java/util/Locale")
				throw new NotSupportedException(className);
		}

		public T CallStatic<T> (string methodName, params object[] args)
		{
			if (methodName != "getDefault") throw new NotSupportedException("java/util/Locale." + methodName);
			return (T)(object)new AndroidJavaObject { locale = CultureInfo.CurrentUICulture };
		}

		public T GetStatic<T> (string fieldName)
		{
			if (fieldName != "US") throw new NotSupportedException("java/util/Locale." + fieldName);
			return (T)(object)new AndroidJavaObject { locale = new CultureInfo("en-US") };
		}
	}
}
