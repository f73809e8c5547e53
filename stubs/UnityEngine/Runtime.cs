// Stand-in for the engine's runtime services (UnityEngine): attributes, yield instructions, Time, Input,
// Debug, Application, SystemInfo and PlayerPrefs (a JSON file named by the setting PLAYER_PREFS_FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal System.Collections.IEnumerator root;
		internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int stepFrame;
		internal bool done, stopped;
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Same as deltaTime in this stub; Unity's unscaledDeltaTime ignores Time.timeScale, which
		/// this stub lacks.
		/// </summary>
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get { return Engine.Step; } }
		internal static void Advance(float step) { deltaTime = step; time += step; }
		internal static void Reset() { time = 0f; deltaTime = 0f; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, D = 100 }

	/// <summary>Input as the host gives it: the mouse position and buttons, and pressed keys.</summary>
	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) { return held.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Unlike Unity, where GetKeyDown is true only in the frame a key goes down and GetKey
		/// while it is held, this stub answers both from one set that EndFrame clears, so a press
		/// counts for one frame either way.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		/// <summary>The host presses a key: down during the next frame.</summary>
		public static void PressKey(KeyCode key) { keys.Add(key); }
		/// <summary>The host moves the mouse and presses or releases a button.</summary>
		public static void SetMouse(Vector3 position, int button, bool pressed)
		{
			mousePosition = position;
			if (pressed && held.Add(button)) down.Add(button);
			if (!pressed && held.Remove(button)) up.Add(button);
		}
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			keys.Clear();
		}
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		/// <summary>The app's version; the host sets it.</summary>
		public static string version { get; set; } = "1.0.0";
		/// <summary>
		/// Always true in this stub; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>The device's language, from the setting SYSTEM_LANGUAGE (English when unset).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				return Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), true, out language) ? language : SystemLanguage.English;
			}
		}
		/// <summary>
		/// Only prints the address in this stub; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed name in this stub; Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "Host"; } }
	}

	/// <summary>Kept in memory and written as JSON to the file that PLAYER_PREFS_FILE names (playerprefs.json by default) on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE");
				return string.IsNullOrEmpty(path) ? "playerprefs.json" : path;
			}
		}

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
		/// <summary>Forgets what is in memory, so the next read loads the file again, as a new start of the app does.</summary>
		internal static void Reset() { store = null; }
	}
}
