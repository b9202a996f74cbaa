// Stand-in for the Unity engine (UnityEngine): the host's side of the engine: frames, input, level builders, reset between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine {

public static class EngineHost {
	public static float frameTime = 1f / 30f;
	public static List<string> errors = new List<string>();
	internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
	internal static readonly List<string> levelNames = new List<string>();

	// Unity writes PlayerPrefs when the application quits: here when the program ends, and when Reset ends the previous run.
	static EngineHost() => AppDomain.CurrentDomain.ProcessExit += (s, e) => Quit();
	static void Quit() { if (Application.persistentDataPath != null) PlayerPrefs.Save(); }

	public static void Reset(string dataPath = null) {
		Quit();
		Engine.Clear();
		errors.Clear();
		Input.Reset(); Time.Reset(); Screen.Reset(); Random.Reset(); Shader.Reset(); RenderSettings.Reset(); Resources.Reset();
		Application.loadedLevelName = ""; Application.loadedLevel = 0;
		Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("engine").FullName;
		Directory.CreateDirectory(Application.persistentDataPath);
		PlayerPrefs.Load();
	}
	// Reset, then the static fields of the game's assemblies (libraries referencing the stubs; not programs, not test assemblies) go back to their initial values.
	public static void FreshStart(string dataPath = null) {
		Reset(dataPath);
		var self = typeof(EngineHost).Assembly;
		var types = AppDomain.CurrentDomain.GetAssemblies()
			.Where(a => a != self && !a.IsDynamic && a.EntryPoint == null && a.GetName().Name.IndexOf("test", StringComparison.OrdinalIgnoreCase) < 0 && a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name))
			.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
		foreach (var t in types)
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		foreach (var t in types) if (t.TypeInitializer != null) try { Rerun(t.TypeInitializer); } catch (Exception e) { Debug.LogException(e); }
	}
	// ConstructorInfo.Invoke does not run an initializer twice: call the .cctor from a dynamic method instead.
	static void Rerun(ConstructorInfo cctor) {
		var dm = new DynamicMethod("cctor", null, Type.EmptyTypes, cctor.Module, true);
		var il = dm.GetILGenerator(); il.Emit(OpCodes.Call, cctor); il.Emit(OpCodes.Ret);
		((Action)dm.CreateDelegate(typeof(Action)))();
	}
	public static void RegisterLevel(string name, Action build) { if (!levels.ContainsKey(name)) levelNames.Add(name); levels[name] = build; }
	public static void LoadLevel(string name) => Engine.LoadLevel(name);
	public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
	public static void RunFor(float seconds) => Step((int)Math.Ceiling(seconds / frameTime - 1e-4));
	public static bool RunUntil(Func<bool> done, float maxSeconds = 60) {
		for (int i = (int)Math.Ceiling(maxSeconds / frameTime); i > 0; i--) { if (done()) return true; Engine.Frame(); }
		return done();
	}
	public static void KeyDown(KeyCode k) => Input.Press(k, true);
	public static void KeyUp(KeyCode k) => Input.Press(k, false);
	public static void PressKey(KeyCode k) { KeyDown(k); Step(); KeyUp(k); Step(); }
	public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
	public static void MouseMove(Vector3 screenPos) => Input.mousePosition = screenPos;
	public static void MouseDown(int button = 0) => Input.Press(KeyCode.Mouse0 + button, true);
	public static void MouseUp(int button = 0) => Input.Press(KeyCode.Mouse0 + button, false);
	public static void Click(Vector3 screenPos) { MouseMove(screenPos); MouseDown(); Step(); MouseUp(); Step(); }
	public static void ClickWorld(Vector3 worldPos, Camera cam = null) {
		cam = cam ? cam : Camera.main;
		if (!cam) throw new InvalidOperationException("ClickWorld: no camera");
		Click(cam.WorldToScreenPoint(worldPos));
	}
}
}
