// Plain stand-in for the Unity engine's services (not to be had here): Time, Input,
// PlayerPrefs (kept in a file, like Unity's prefs), Application (platform set by the host,
// LoadLevel of the scenes the host registered), Screen, QualitySettings, SystemInfo, Debug,
// TouchScreenKeyboard (the phone keyboard: the host types into the one last opened).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static void advance(float dt)
		{
			deltaTime = dt;
			time += dt;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		KeypadEnter = 271,
		Home = 278,
		Menu = 319
	}

	/// <summary>
	/// Input as the host gives it: a key pressed is down this frame and up the next.
	/// </summary>
	public static class Input
	{
		private static HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static HashSet<KeyCode> up = new HashSet<KeyCode>();
		private static HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();

		public static string inputString { get; set; } = string.Empty;
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		/// <summary>
		/// Set by the host for one frame: the acceleration it set is a new reading.
		/// </summary>
		public static int accelerationEventCount { get; set; }
		public static int touchCount { get; set; }

		/// <summary>
		/// The host presses a key: down this frame, up the next.
		/// </summary>
		public static void press(KeyCode key)
		{
			down.Add(key);
			releaseNext.Add(key);
		}

		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		// No mouse: the host touches through UICamera.
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		internal static void endFrame()
		{
			up.Clear();
			foreach (KeyCode k in releaseNext)
			{
				down.Remove(k);
				up.Add(k);
			}
			releaseNext.Clear();
			inputString = string.Empty;
			accelerationEventCount = 0;
		}

		internal static void reset()
		{
			down.Clear();
			up.Clear();
			releaseNext.Clear();
			inputString = string.Empty;
			acceleration = Vector3.zero;
			accelerationEventCount = 0;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7
	}

	/// <summary>
	/// The phone keyboard: the host types into text and sets done.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public string text;
		public bool active;
		public bool done;

		/// <summary>
		/// The keyboard last opened, for the host to type into.
		/// </summary>
		public static TouchScreenKeyboard current { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard();
			k.text = text;
			k.active = true;
			current = k;
			return k;
		}
	}

	/// <summary>
	/// Kept in a JSON file under Application.persistentDataPath.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static string file
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		private static Dictionary<string, string> prefs
		{
			get
			{
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		private static string get(string key)
		{
			string v;
			return prefs.TryGetValue(key, out v) ? v : null;
		}

		private static void set(string key, string value)
		{
			prefs[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}

		public static string GetString(string key, string defaultValue = "") { return get(key) ?? defaultValue; }
		public static void SetString(string key, string value) { set(key, value); }
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = get(key);
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static void SetFloat(string key, float value) { set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		XBOX360 = 10,
		PS3 = 9,
		Android = 11,
		LinuxPlayer = 13,
		WP8Player = 18,
		BB10Player = 20,
		TizenPlayer = 22
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>
		/// The host's to set: it runs the game as the Android build it is.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = 30;
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// GAME_DATA_DIR, else a gamedata folder beside the program.
		/// </summary>
		public static string persistentDataPath
		{
			get { return Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "gamedata"); }
		}

		public static string dataPath
		{
			get { return persistentDataPath; }
		}

		public static void LoadLevel(string name)
		{
			Engine.loadLevel(name);
		}

		public static void Quit()
		{
			Debug.Log("[app] quit");
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				Engine.call((Component)o, "OnApplicationQuit");
			Engine.quit = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[app] open " + url);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class QualitySettings
	{
		public static string[] names { get; set; } = new string[] { "Fastest", "Simple", "Good" };
		public static int level { get; private set; } = 2;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = index;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// A phone's id is 40 hex digits; this one is made from GAME_DEVICE_ID, else the
				// machine's name.
				string seed = Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? Environment.MachineName;
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
