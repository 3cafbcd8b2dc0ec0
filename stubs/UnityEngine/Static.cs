// Stand-in for the Unity engine: Time, Debug, Application, Resources, Screen, SystemInfo, Input,
// and Caching. Game time is the frame loop's: a fixed 1/60 s a frame.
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
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Returns the game time here, not the wall-clock seconds since start that Unity gives.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class Debug
	{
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
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Runtime.loadedLevelName; } }
		/// <summary>The built game's version, as its own code states it (BuildVersionService).</summary>
		public static string version { get { return "2.1.1"; } }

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
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void LoadLevel(string name) { Runtime.LoadLevel(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); Runtime.openedUrls.Add(url); }
		public static void Quit() { Debug.Log("Application.Quit"); Runtime.quitRequested = true; }
		/// <summary>
		/// Writes an empty file, where Unity saves a PNG of the screen.
		/// </summary>
		public static void CaptureScreenshot(string filename) { File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]); }
	}

	public static class Resources
	{
		/// <summary>Art is a blank placeholder: a prefab is a blank GameObject carrying the component
		/// named like the path's last part; other assets are blank objects of their type.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type) { return Runtime.LoadAsset(path, type); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// Does nothing in this stub; Unity unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static float dpi { get { return 326f; } }
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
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

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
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
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// The button number is ignored here, and any touch that began counts, where Unity tells
		/// the mouse buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return touches_.Any(t => t.phase == TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return touches_.Any(t => t.phase == TouchPhase.Ended); }
		public static Vector3 mousePosition { get { return touches_.Count > 0 ? (Vector3)touches_[0].position : Vector3.zero; } }
	}

	/// <summary>The asset-bundle cache: versions of bundles fetched through WWW.LoadFromCacheOrDownload.</summary>
	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return cached.Contains(url + "#" + version); }
	}
}
