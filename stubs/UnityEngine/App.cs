// Stand-in for the Unity engine (UnityEngine): Input, Time, Screen, Application, PlayerPrefs, Debug and the Android bridge, all driven by EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
	Exclaim, DoubleQuote, Hash, Dollar, Ampersand = 38, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
	Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Colon, Semicolon, Less, Equals, Greater, Question, At,
	LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
	A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
	Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
	KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
	UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
	F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
	Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
	Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
}
public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

public static class Input {
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
	internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	public static Vector3 mousePosition { get; internal set; }
	public static Vector3 acceleration { get; internal set; }
	public static DeviceOrientation deviceOrientation { get; internal set; }
	public static bool GetKey(KeyCode k) => held.Contains(k);
	public static bool GetKeyDown(KeyCode k) => down.Contains(k);
	public static bool anyKeyDown => down.Count > 0;
	public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
	public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
	/// <summary>
	/// An axis that was never set gives 0 here, where Unity throws for an axis missing from its
	/// input settings.
	/// </summary>
	public static float GetAxis(string n) => axes.TryGetValue(n, out var v) ? v : 0;
	internal static void Press(KeyCode k, bool d) { if (!d) held.Remove(k); else if (held.Add(k)) down.Add(k); }
	internal static void EndFrame() => down.Clear();
	internal static void Reset() { held.Clear(); EndFrame(); axes.Clear(); mousePosition = acceleration = default; deviceOrientation = DeviceOrientation.Unknown; }
}

public static class Time {
	public static float time { get; private set; }
	public static float deltaTime { get; private set; }
	public static float unscaledTime { get; private set; }
	public static float unscaledDeltaTime { get; private set; }
	public static int frameCount { get; private set; }
	public static float timeScale { get; set; } = 1;
	/// <summary>
	/// Each frame lasts exactly EngineHost.frameTime, unlike Unity, which measures the real time
	/// between frames.
	/// </summary>
	internal static void Advance() { frameCount++; unscaledDeltaTime = EngineHost.frameTime; unscaledTime += unscaledDeltaTime; deltaTime = unscaledDeltaTime * timeScale; time += deltaTime; }
	internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
}

public static class Screen {
	public static int width { get; private set; } = 1280;
	public static int height { get; private set; } = 720;
	public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	/// <summary>
	/// The fullscreen argument is ignored here.
	/// </summary>
	public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	internal static void Reset() { SetResolution(1280, 720, false); orientation = ScreenOrientation.LandscapeLeft; }
}

public static class Application {
	public static bool isPlaying => true;
	public static string persistentDataPath { get; internal set; }
	public static string loadedLevelName { get; internal set; } = "";
	public static int loadedLevel { get; internal set; }
	public static void LoadLevel(string name) => Engine.pendingLevel = name;
	/// <summary>
	/// Writes an empty file, where Unity saves a PNG image of the screen.
	/// </summary>
	public static void CaptureScreenshot(string file) => File.WriteAllBytes(Path.Combine(persistentDataPath, file), new byte[0]);
}

// Kept in PlayerPrefs.txt under Application.persistentDataPath: one "type key value" line per key (escaped); written on Save and at quit (EngineHost), read at EngineHost.Reset.
public static class PlayerPrefs {
	static readonly Dictionary<string, object> d = new Dictionary<string, object>();
	static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
	public static void SetInt(string k, int v) => d[k] = v;
	public static void SetString(string k, string v) => d[k] = v ?? "";
	public static int GetInt(string k, int def = 0) => d.TryGetValue(k, out var v) && v is int i ? i : def;
	/// <summary>
	/// Nothing ever stores a float here: there is no SetFloat, and Load reads only ints and
	/// strings. So this always gives def, unlike Unity.
	/// </summary>
	public static float GetFloat(string k, float def = 0) => d.TryGetValue(k, out var v) && v is float f ? f : def;
	public static string GetString(string k, string def = "") => d.TryGetValue(k, out var v) && v is string s ? s : def;
	public static bool HasKey(string k) => d.ContainsKey(k);
	public static void DeleteKey(string k) => d.Remove(k);
	public static void Save() => File.WriteAllLines(FilePath, d.Select(kv => (kv.Value is int ? "i" : "s") + " " + Uri.EscapeDataString(kv.Key) + " " +
		Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
	internal static void Load() {
		d.Clear();
		if (!File.Exists(FilePath)) return;
		foreach (var l in File.ReadAllLines(FilePath)) {
			var p = l.Split(' '); if (p.Length != 3) continue;
			string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
			d[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
		}
	}
}

public static class Debug {
	public static void Log(object m) => Console.WriteLine(m);
	public static void LogWarning(object m) => Console.WriteLine("Warning: " + m);
	/// <summary>
	/// Besides printing, errors and exceptions are collected in EngineHost.errors, which Unity's
	/// Debug does not do.
	/// </summary>
	public static void LogError(object m) { Console.WriteLine("Error: " + m); EngineHost.errors.Add(Convert.ToString(m)); }
	public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); EngineHost.errors.Add(e.ToString()); }
	public static void LogException(Exception e, Object context) => LogException(e);
}

// No Java here: constructing one throws, as off an Android device.
public class AndroidJavaObject : IDisposable {
	public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: no Java VM (not on an Android device): " + className);
	public T Call<T>(string method, params object[] args) => throw new InvalidOperationException();
	public T GetStatic<T>(string field) => throw new InvalidOperationException();
	public void Dispose() { }
}
public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
