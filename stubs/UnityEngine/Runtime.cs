// Stand-in for Unity's runtime services: simulated Time, Input set by the host, a phone-sized
// Screen, Application, Debug printing to the console, PlayerPrefs kept in a file, SystemInfo,
// Handheld and RemoteSettings (no keys unless a test sets some).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float scaledTime;
		static float realTime;
		static float frameDelta;
		internal static bool inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time
		{
			get { return scaledTime; }
		}

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameDelta; }
		}

		public static float realtimeSinceStartup
		{
			// Advances only by the simulated frame length in BeginFrame, unlike Unity, where it
			// follows the wall clock.
			get { return realTime; }
		}

		internal static void BeginFrame(float frame)
		{
			frameDelta = frame;
			realTime += frame;
			scaledTime += frame * timeScale;
		}

		internal static void Reset()
		{
			scaledTime = 0;
			realTime = 0;
			frameDelta = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	/// <summary>
	/// Members are numbered from zero in order, unlike Unity, where each key has its own fixed
	/// value, so int casts give other numbers.
	/// </summary>
	public enum KeyCode
	{
		None, Escape, UpArrow, LeftArrow, RightArrow,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
		Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
		Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
	}

	/// <summary>Input as the host sets it: one touch (mouse button 0), keys, and the axes.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static bool mouseHeld;

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButton(int button)
		{
			// Only button 0 can be held; any other button gives false, unlike Unity, which also
			// reports buttons 1 and 2.
			return button == 0 && mouseHeld;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}

		/// <summary>"Horizontal" follows the left and right arrow keys.</summary>
		public static float GetAxis(string axisName)
		{
			// Gives a raw -1, 0 or 1 from the arrow keys with no smoothing, and 0 for every other
			// name, unlike Unity, which smooths the value and throws ArgumentException for an axis
			// that is not set up.
			if (axisName == "Horizontal")
			{
				return (held.Contains(KeyCode.RightArrow) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) ? 1f : 0f);
			}
			return 0f;
		}

		public static void SetMouseButton(bool down)
		{
			mouseHeld = down;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
			{
				pressed.Add(key);
			}
			else if (!down)
			{
				held.Remove(key);
			}
		}

		internal static void EndFrame()
		{
			pressed.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable fields here, unlike Unity's read-only properties.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;

		/// <summary>Folder of the save files; the host or a test points it at its own folder.</summary>
		public static string persistentDataPath
		{
			get { return dataPath; }
			set
			{
				dataPath = value;
				Directory.CreateDirectory(value);
			}
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>Logs the address and leaves for the other app: pause now, back next frame.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			PlayerLoop.SendAll("OnApplicationFocus", false);
			PlayerLoop.SendAll("OnApplicationPause", true);
			PlayerLoop.AtEndOfFrame(delegate
			{
				PlayerLoop.SendAll("OnApplicationPause", false);
				PlayerLoop.SendAll("OnApplicationFocus", true);
			});
		}
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the console unless the host or a test sets another.</summary>
		public static Action<string> output = Console.WriteLine;

		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			output(Convert.ToString(message, CultureInfo.InvariantCulture));
		}

		public static void LogError(object message)
		{
			output("ERROR: " + message);
		}
	}

	/// <summary>PlayerPrefs kept in a JSON file in persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel = "Android phone";
	}

	/// <summary>The phone's vibrator: there is none here.</summary>
	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}

	/// <summary>Remote settings: no keys unless a test sets some.</summary>
	public static class RemoteSettings
	{
		public static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetCount()
		{
			return values.Count;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out object v) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : defaultValue;
		}
	}
}
