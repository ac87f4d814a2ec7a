// Stand-in for the Unity engine: time, application, input, screen, saved prefs, resources and the
// log, written from how the game's scripts call them. The host sets input and screen size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)(Host.inFixed ? Host.fixedTime : Host.time); } }
		public static float deltaTime { get { return Host.inFixed ? Host.FixedStep : Host.deltaTime; } }
		public static float fixedDeltaTime { get { return Host.FixedStep; } }
		public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLoad = name; }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.QuitRequested = true;
		}
	}

	public static class Input
	{
		public static Touch[] touches { get { return Host.touches.Values.ToArray(); } }
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Host.keysUp.Contains(key); }

		// The mouse follows the first finger, as on a touch device.
		public static bool GetMouseButtonDown(int button) { return button == 0 && FirstFinger(TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && FirstFinger(TouchPhase.Ended); }
		public static Vector3 mousePosition { get { Touch t; return Host.touches.TryGetValue(0, out t) ? (Vector3)t.position : Vector3.zero; } }
		static bool FirstFinger(TouchPhase phase) { Touch t; return Host.touches.TryGetValue(0, out t) && t.phase == phase; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = width; r.height = height; return r; } }
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	/// <summary>Kept in a file (UNITY_PLAYERPREFS, or playerprefs.txt in the working folder) so a new start sees it.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt"; } }

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		static void Save() { File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value)); }

		static string Get(string key, string kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(kind.Length) : null;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		/// <summary>
		/// Each set rewrites the whole file at once in this stub, while the engine keeps changes in
		/// memory until it saves them, for example on quitting.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>Finds files under Resources/ beside the program by path without extension; each becomes an object of the asked type named after the file.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			return file == null ? null : Asset(file, type);
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path);
			List<Object> found = new List<Object>();
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)) found.Add(Asset(file, type));
			return Host.TypedArray(found, type);
		}

		static Object Asset(string file, Type type)
		{
			string key = file + "|" + type.FullName;
			Object o;
			if (!loaded.TryGetValue(key, out o) || !o)
			{
				// The file's contents are never read: the object is a new, empty instance of the
				// asked type with only its name set, where the engine loads the asset's data.
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileNameWithoutExtension(file);
				loaded[key] = o;
			}
			return o;
		}
	}

	/// <summary>The log goes to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
