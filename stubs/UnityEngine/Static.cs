// Stand-in for the Unity engine: Time, Debug, Application, Resources, Screen, SystemInfo, Input,
// PlayerPrefs and Caching. Game time is the frame loop's: a fixed 1/60 s a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public static class Time
	{
		public const float frameStep = 1f / 60f;
		public static float time { get; internal set; }
		public static float deltaTime { get { return frameStep; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time - Runtime.levelLoadTime; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Runtime.Print("", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Runtime.Print("Warning: ", message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Runtime.Print("Error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Runtime.Print("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Runtime.loadedLevelName; } }
		/// <summary>The built game's version, as its own code states it (BuildVersionService).</summary>
		public static string version { get { return "2.1.1"; } }
		public static bool runInBackground { get; set; }

		/// <summary>GAME_DATA_DIR, else data/ under the current folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string temporaryCachePath { get { string d = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(d); return d; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void LoadLevel(string name) { Runtime.LoadLevel(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); Runtime.openedUrls.Add(url); }
		public static void Quit() { Debug.Log("Application.Quit"); Runtime.quitRequested = true; }
		public static void CaptureScreenshot(string filename) { File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]); }
	}

	public static class Resources
	{
		/// <summary>Art is a blank placeholder: a prefab is a blank GameObject carrying the component
		/// named like the path's last part; other assets are blank objects of their type.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type) { return Runtime.LoadAsset(path, type); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static void UnloadUnusedAssets() { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static float dpi { get { return 326f; } }
		public static bool sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceModel { get { return "StandIn"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 2048; } }
		/// <summary>A fixed identifier for this data folder, kept in it.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file);
			}
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>Input as the host delivers it: the touches and keys of the current frame.</summary>
	public static class Input
	{
		internal static readonly List<Touch> touches_ = new List<Touch>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static int touchCount { get { return touches_.Count; } }
		public static Touch[] touches { get { return touches_.ToArray(); } }
		public static Touch GetTouch(int index) { return touches_[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return touches_.Any(t => t.phase == TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return touches_.Any(t => t.phase == TouchPhase.Ended); }
		public static bool GetMouseButton(int button) { return touches_.Count > 0; }
		public static Vector3 mousePosition { get { return touches_.Count > 0 ? (Vector3)touches_[0].position : Vector3.zero; } }
		public static bool multiTouchEnabled { get; set; }
	}

	/// <summary>PlayerPrefs kept in a file of the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(File_))
						foreach (string line in File.ReadAllLines(File_))
						{
							int i = line.IndexOf('\t');
							if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
						}
				}
				return values;
			}
		}
		internal static void Reset() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out string v) ? v : def; }
		public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
		public static float GetFloat(string key, float def = 0f) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : def; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void Save()
		{
			File.WriteAllLines(File_, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}

	/// <summary>The asset-bundle cache: versions of bundles fetched through WWW.LoadFromCacheOrDownload.</summary>
	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return cached.Contains(url + "#" + version); }
		public static bool CleanCache() { cached.Clear(); return true; }
	}
}
