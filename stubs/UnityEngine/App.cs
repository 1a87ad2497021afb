// Stands in for the Unity engine: Application, Screen, Input, PlayerPrefs, Debug, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Application
	{
		internal static readonly List<string> loaded = new List<string>();
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }
		public static int levelCount { get { return EngineHost.sceneOrder.Count; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// isEditor, platform and version return fixed values here, unlike Unity, where they report
		/// the running editor or player and the project's version setting.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string version { get { return "1.0"; } }
		/// <summary>Set once Quit was called; the host ends its loop.</summary>
		public static bool quitRequested { get; private set; }

		internal static void Reset()
		{
			loaded.Clear(); loadedLevelName = null; loadedLevel = -1; isLoadingLevel = false; quitRequested = false;
			systemLanguage = SystemLanguage.English; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		static Application() { Reset(); }

		public static void LoadLevel(string name) { EngineHost.Loop.RequestLoad(name, false); }
		public static void LoadLevel(int index) { LoadLevel(EngineHost.sceneOrder[index]); }
		public static void LoadLevelAdditive(string name) { EngineHost.Loop.RequestLoad(name, true); }
		/// <summary>
		/// Unity closes the player here. This stub only sets quitRequested and logs the call.
		/// </summary>
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Unity opens the URL. This stub only logs it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		/// <summary>
		/// Here width and height start at 1280 by 720 and can be set. In Unity they are read-only
		/// and report the actual window size.
		/// </summary>
		static Screen() { width = 1280; height = 720; }
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Queue<Touch> fed = new Queue<Touch>();
		static Touch? current, last;
		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; }
		public static Vector3 mousePosition { get; private set; }

		internal static void Reset() { pressed.Clear(); held.Clear(); down.Clear(); up.Clear(); fed.Clear(); current = last = null; mousePosition = Vector3.zero; }
		internal static void Feed(Vector2 pos, TouchPhase phase)
		{
			var from = last.HasValue ? last.Value.position : pos;
			var t = new Touch { position = pos, phase = phase, deltaPosition = pos - from };
			fed.Enqueue(t);
			last = t;
		}

		/// <summary>At the start of a frame: keys fed since the last frame go down, held keys from the last frame come up; the next fed touch applies.</summary>
		internal static void NextFrame()
		{
			down.Clear(); up.Clear();
			foreach (var k in held) if (!pressed.Contains(k)) up.Add(k);
			held.Clear();
			foreach (var k in pressed) { down.Add(k); held.Add(k); }
			pressed.Clear();
			if (fed.Count > 0) current = fed.Dequeue();
			else if (current.HasValue)
			{
				var p = current.Value.phase;
				if (p == TouchPhase.Ended || p == TouchPhase.Canceled) current = null;
				else current = new Touch { position = current.Value.position, phase = TouchPhase.Stationary };
			}
			if (current.HasValue) mousePosition = current.Value.position;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return button == 0 && current.HasValue && current.Value.phase != TouchPhase.Ended && current.Value.phase != TouchPhase.Canceled; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && current.HasValue && current.Value.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && current.HasValue && current.Value.phase == TouchPhase.Ended; }

		public static int touchCount { get { return current.HasValue ? 1 : 0; } }
		public static Touch GetTouch(int index) { if (index != 0 || !current.HasValue) throw new ArgumentException("Index out of bounds."); return current.Value; }
		public static Touch[] touches { get { return current.HasValue ? new[] { current.Value } : new Touch[0]; } }
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> Ints = new Dictionary<string, int>(); public Dictionary<string, float> Floats = new Dictionary<string, float>(); public Dictionary<string, string> Strings = new Dictionary<string, string>(); }
		internal static object cache;
		static string File_ { get { return Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json"); } }
		static Store Data
		{
			get
			{
				if (cache == null) cache = File.Exists(File_) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(File_)) : new Store();
				return (Store)cache;
			}
		}
		static void Remove(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }

		/// <summary>
		/// Each setter writes the whole store to PlayerPrefs.json right away. Unity keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.Ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.Floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.Strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { cache = new Store(); Save(); }
		public static void Save() { File.WriteAllText(File_, JsonConvert.SerializeObject(Data)); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>
		/// Always true here. Unity gives false in non-development player builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context argument is ignored here, as in the other overloads. Unity uses it to
		/// highlight the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// This does nothing here. Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The identifier here is a hash of the machine name, and memory sizes, graphics data and
		/// feature flags below are fixed values. Unity reads all of these from the device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.GetHashCode().ToString("x8"); } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "unknown"; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsRenderToCubemap { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supports3DTextures { get { return false; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsSparseTextures { get { return false; } }
		public static int supportedRenderTargetCount { get { return 1; } }
		public static bool supportsStencil { get { return false; } }
		public static bool supportsVertexPrograms { get { return false; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return false; } }
	}
	public enum NPOTSupport { None, Restricted, Full }

	public static class QualitySettings
	{
		/// <summary>
		/// Always 0 here. Unity returns the index of the current quality level.
		/// </summary>
		public static int GetQualityLevel() { return 0; }
	}
}
