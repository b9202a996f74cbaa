// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, MonoBehaviour, coroutines and the frame scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public class ExecuteInEditMode : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type type; public RequireComponent(Type t) { type = t; } }
public class DefaultExecutionOrder : Attribute { public int order; public DefaultExecutionOrder(int order) { this.order = order; } }

public class Object {
	internal bool destroyed;
	string _name;
	public virtual string name { get => _name; set => _name = value; }
	public static bool operator ==(Object a, Object b) { bool na = IsNull(a), nb = IsNull(b); return na || nb ? na && nb : ReferenceEquals(a, b); }
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !IsNull(o);
	internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
	public override string ToString() => name + " (" + GetType().FullName + ")";
	internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
	public static Object Instantiate(Object original) => Engine.Instantiate(original, null, default);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
	public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, default);
	public static void Destroy(Object o, float t = 0) { if (!IsNull(o)) Engine.toDestroy.Add((o, Time.time + t)); }
	public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
	/// <summary>
	/// This keeps the whole hierarchy of the given object's root even when a child is passed; Unity
	/// keeps only root objects and warns when given a child.
	/// </summary>
	public static void DontDestroyOnLoad(Object o) { var g = o as GameObject ?? (o as Component)?.go; if (g) g.transform.root.go.kept = true; }
	public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
	public static Object[] FindObjectsOfType(Type t) {
		var l = new List<Object>();
		foreach (var g in Engine.objects) if (g.activeInHierarchy) {
			if (t == typeof(GameObject)) l.Add(g);
			else foreach (var c in g.comps) if (t.IsInstanceOfType(c)) l.Add(c);
		}
		var a = Array.CreateInstance(t, l.Count); for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
		return (Object[])a;
	}
}

public sealed class GameObject : Object {
	public string tag = "Untagged";
	public int layer;
	internal bool active = true, kept, inScene;
	internal List<Component> comps = new List<Component>();
	public Transform transform { get; }
	public GameObject() : this("New Game Object") { }
	public GameObject(string name) { this.name = name; transform = new Transform { go = this }; comps.Add(transform); if (Engine.assetMode == 0) { inScene = true; Engine.objects.Add(this); } }
	public bool activeSelf => active;
	public bool activeInHierarchy { get { var p = transform.p; return active && !destroyed && (p is null || p.go.activeInHierarchy); } }
	internal bool Live => inScene && activeInHierarchy;
	public void SetActive(bool v) {
		if (active == v) return;
		bool was = Live; active = v;
		if (Live != was && Engine.defer == 0) { if (v) Engine.Activate(this); else Engine.Deactivate(this); }
	}
	public Component AddComponent(Type t) => Engine.AddComponent(this, t);
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
	public T GetComponent<T>() => GetComponent(typeof(T)) is T x ? x : default;
	public Component[] GetComponents(Type t) => comps.Where(t.IsInstanceOfType).ToArray();
	public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
	public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { var l = new List<Component>(); Collect(this, t, includeInactive, l); return l.ToArray(); }
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).OfType<T>().ToArray();
	public Component GetComponentInChildren(Type t) => GetComponentsInChildren(t).FirstOrDefault();
	public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
	static void Collect(GameObject g, Type t, bool inact, List<Component> l) {
		if (!inact && !g.activeInHierarchy) return;
		foreach (var c in g.comps) if (t.IsInstanceOfType(c)) l.Add(c);
		foreach (var ch in g.transform.children) Collect(ch.go, t, inact, l);
	}
	public void SendMessage(string m) => Engine.Send(this, m, null, false, SendMessageOptions.RequireReceiver);
	public void SendMessage(string m, object v) => Engine.Send(this, m, v, true, SendMessageOptions.RequireReceiver);
	public void SendMessage(string m, SendMessageOptions o) => Engine.Send(this, m, null, false, o);
	public static GameObject Find(string path) {
		var parts = path.Trim('/').Split('/');
		foreach (var g in Engine.objects) {
			if (g.name != parts[^1] || !g.activeInHierarchy) continue;
			var t = g.transform; int i = parts.Length - 1;
			while (i > 0 && t.p != null && t.p.name == parts[i - 1]) { t = t.p; i--; }
			if (i == 0 && (!path.StartsWith("/") || t.p == null)) return g;
		}
		return null;
	}
	public Renderer renderer => GetComponent<Renderer>();
	public Animation animation => GetComponent<Animation>();
	public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
}

public class Component : Object {
	internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go.transform;
	public override string name { get => go.name; set => go.name = value; }
	public Component GetComponent(Type t) => go.GetComponent(t);
	public T GetComponent<T>() => go.GetComponent<T>();
	public Component[] GetComponents(Type t) => go.GetComponents(t);
	public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	public Component GetComponentInChildren(Type t) => go.GetComponentInChildren(t);
	public void SendMessage(string m) => go.SendMessage(m);
	public void SendMessage(string m, object v) => go.SendMessage(m, v);
	public void SendMessage(string m, SendMessageOptions o) => go.SendMessage(m, o);
	public Renderer renderer => go.renderer;
	public Animation animation => go.animation;
	public ParticleSystem particleSystem => go.particleSystem;
}

public class Behaviour : Component {
	[SerializeField] bool m_Enabled = true;
	public bool enabled { get => m_Enabled; set { if (m_Enabled != value) { m_Enabled = value; if (this is MonoBehaviour m) Engine.EnabledChanged(m); } } }
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started, onEnabled;
	internal List<Coroutine> cos = new List<Coroutine>();
	ScriptInfo _ti;
	internal ScriptInfo ti => _ti ??= ScriptInfo.Get(GetType());
	public Coroutine StartCoroutine(IEnumerator e) => Engine.StartCo(this, e);
	public Coroutine StartCoroutine_Auto(IEnumerator e) => Engine.StartCo(this, e);
}

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class Coroutine : YieldInstruction {
	internal IEnumerator e; internal MonoBehaviour owner; internal Coroutine waiter;
	internal int mode, frame; internal float wake; internal bool done; // mode: 0 next frame, 1 wait seconds, 2 end of frame, 3 nested
}

// Per-type reflection cache: life-cycle methods, execution order, serialised fields.
internal class ScriptInfo {
	internal MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy, onLevelWasLoaded;
	internal int order;
	internal FieldInfo[] fields;
	static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();
	static readonly Dictionary<(Type, string), MethodInfo[]> msgs = new Dictionary<(Type, string), MethodInfo[]>();
	internal static ScriptInfo Get(Type t) { if (!cache.TryGetValue(t, out var i)) cache[t] = i = new ScriptInfo(t); return i; }
	ScriptInfo(Type t) {
		if (typeof(MonoBehaviour).IsAssignableFrom(t)) {
			// Only these eight messages are looked up, so FixedUpdate, OnGUI, collision, trigger
			// and mouse messages are never called in this stub, unlike Unity.
			awake = Find(t, "Awake", 0); onEnable = Find(t, "OnEnable", 0); start = Find(t, "Start", 0); update = Find(t, "Update", 0);
			lateUpdate = Find(t, "LateUpdate", 0); onDisable = Find(t, "OnDisable", 0); onDestroy = Find(t, "OnDestroy", 0); onLevelWasLoaded = Find(t, "OnLevelWasLoaded", 1);
			order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
		}
		var l = new List<FieldInfo>();
		for (var b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
			foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType, 0)) l.Add(f);
		fields = l.ToArray();
	}
	static bool Ser(Type t, int d) {
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine") return true;
		if (d == 0 && t.IsArray && t.GetArrayRank() == 1) return Ser(t.GetElementType(), 1);
		if (d == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Ser(t.GetGenericArguments()[0], 1);
		return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
	}
	static IEnumerable<MethodInfo> All(Type t, string n) {
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == n) yield return m;
	}
	internal static MethodInfo Find(Type t, string n, int args) => All(t, n).FirstOrDefault(m => m.GetParameters().Length == args);
	internal static MethodInfo[] Messages(Type t, string n) {
		if (!msgs.TryGetValue((t, n), out var a)) msgs[(t, n)] = a = All(t, n).Where(m => m.GetParameters().Length <= 1).ToArray();
		return a;
	}
}

// The world: scene objects, scripts in update order, coroutines, pending destroys, the frame loop.
internal static class Engine {
	internal static int assetMode, defer;
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
	internal static List<Collider> colliders = new List<Collider>();
	internal static List<Camera> cameras = new List<Camera>();
	internal static List<Coroutine> cos = new List<Coroutine>();
	internal static List<(Object o, float t)> toDestroy = new List<(Object, float)>();
	internal static string pendingLevel;

	internal static void Clear() {
		foreach (var g in objects) { g.destroyed = true; g.inScene = false; foreach (var c in g.comps) c.destroyed = true; }
		objects.Clear(); scripts.Clear(); colliders.Clear(); cameras.Clear(); cos.Clear(); toDestroy.Clear(); pendingLevel = null; defer = assetMode = 0;
	}
	internal static object Call(MonoBehaviour m, MethodInfo mi, object[] args = null) {
		if (mi == null) return null;
		try { return mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null); }
		catch (Exception e) { Debug.LogException(e, m); return null; }
	}
	internal static void Register(Component c) {
		if (c is MonoBehaviour m) { int i = scripts.Count, o = m.ti.order; while (i > 0 && scripts[i - 1].ti.order > o) i--; scripts.Insert(i, m); }
		else if (c is Collider k) colliders.Add(k);
		else if (c is Camera cam) cameras.Add(cam);
	}
	static void Unregister(Component c) {
		if (c is MonoBehaviour m) scripts.Remove(m); else if (c is Collider k) colliders.Remove(k); else if (c is Camera cam) cameras.Remove(cam);
	}
	internal static Component AddComponent(GameObject g, Type t) {
		foreach (var r in t.GetCustomAttributes<RequireComponent>(true)) if (g.GetComponent(r.type) == null) AddComponent(g, r.type);
		var c = (Component)New(t);
		c.go = g; g.comps.Add(c);
		if (g.inScene) { Register(c); if (c is MonoBehaviour m && defer == 0 && g.activeInHierarchy) Wake(m); }
		return c;
	}
	internal static object New(Type t) { try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); } }
	static void Wake(MonoBehaviour m) {
		if (!m.awoken) { m.awoken = true; Call(m, m.ti.awake); }
		if (m.enabled && !m.onEnabled && !m.destroyed && m.go.activeInHierarchy) { m.onEnabled = true; Call(m, m.ti.onEnable); }
	}
	internal static void Activate(GameObject g) {
		foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed) { if (!g.activeInHierarchy) return; Wake(m); }
		foreach (var ch in g.transform.children.ToArray()) if (ch.go.active && g.activeInHierarchy) Activate(ch.go);
	}
	internal static void Deactivate(GameObject g) {
		foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m) { StopAll(m); if (m.onEnabled) { m.onEnabled = false; Call(m, m.ti.onDisable); } }
		foreach (var ch in g.transform.children.ToArray()) if (ch.go.active) Deactivate(ch.go);
	}
	internal static void EnabledChanged(MonoBehaviour m) {
		if (!m.awoken || m.destroyed || defer > 0 || !m.go.Live) return;
		if (m.enabled && !m.onEnabled) { m.onEnabled = true; Call(m, m.ti.onEnable); }
		else if (!m.enabled && m.onEnabled) { m.onEnabled = false; Call(m, m.ti.onDisable); }
	}
	internal static void DestroyNow(Object o) {
		if (Object.IsNull(o)) return;
		if (o is GameObject g) {
			if (g.Live) Deactivate(g);
			Kill(g, false); Kill(g, true);
			g.transform.p?.children.Remove(g.transform);
		} else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
		else if (o is Component c) {
			if (c is MonoBehaviour m) { StopAll(m); if (m.onEnabled) { m.onEnabled = false; Call(m, m.ti.onDisable); } if (m.awoken) Call(m, m.ti.onDestroy); }
			c.go.comps.Remove(c); if (c.go.inScene) Unregister(c); c.destroyed = true;
		} else o.destroyed = true;
	}
	static void Kill(GameObject g, bool mark) {
		foreach (var c in g.comps.ToArray())
			if (!mark) { if (c is MonoBehaviour m && m.awoken && !m.destroyed) { StopAll(m); Call(m, m.ti.onDestroy); } }
			else { if (g.inScene) Unregister(c); c.destroyed = true; }
		foreach (var ch in g.transform.children.ToArray()) Kill(ch.go, mark);
		if (mark) { g.destroyed = true; if (g.inScene) { g.inScene = false; objects.Remove(g); } }
	}
	internal static Object Instantiate(Object o, Vector3? pos, Quaternion rot) {
		if (Object.IsNull(o)) throw new ArgumentException("The Object you want to instantiate is null.");
		var src = o as GameObject ?? (o as Component)?.go;
		if (src == null) return o.CloneAsset();
		var map = Clone(src, false);
		var root = (GameObject)map[src];
		root.name = src.name + "(Clone)";
		root.transform.lp = pos ?? src.transform.position; root.transform.lr = pos.HasValue ? rot : src.transform.rotation;
		if (defer == 0 && root.active) Activate(root);
		return (Object)map[o];
	}
	// Deep copy of a GameObject tree: Unity-serialised fields only; references inside the tree are remapped to the copies.
	internal static Dictionary<object, object> Clone(GameObject src, bool asset) {
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		assetMode += asset ? 1 : 0;
		try { Copy(src, null, map); } finally { assetMode -= asset ? 1 : 0; }
		foreach (var kv in map) if (kv.Key is Component s && !(s is Transform)) CopyFields(s, kv.Value, map);
		if (!asset) foreach (var v in map.Values) if (v is Component c) Register(c);
		return map;
	}
	static void Copy(GameObject s, Transform parent, Dictionary<object, object> map) {
		var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
		var t = g.transform; map[s] = g; map[s.transform] = t;
		t.lp = s.transform.lp; t.lr = s.transform.lr; t.ls = s.transform.ls;
		if (parent != null) { t.p = parent; parent.children.Add(t); }
		foreach (var c in s.comps) if (!(c is Transform)) { var n = (Component)New(c.GetType()); n.go = g; g.comps.Add(n); map[c] = n; }
		foreach (var ch in s.transform.children) Copy(ch.go, t, map);
	}
	static void CopyFields(object s, object d, Dictionary<object, object> map, int depth = 0) {
		foreach (var f in ScriptInfo.Get(s.GetType()).fields) f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
	}
	static object CopyValue(object v, Dictionary<object, object> map, int depth) {
		switch (v) {
			case null: return null;
			case Object o: return map.TryGetValue(o, out var m) ? m : o;
			case string _: return v;
			case Array a:
				var et = a.GetType().GetElementType();
				if (et.IsValueType || et == typeof(string)) return a.Clone();
				var r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return r;
			case IList l when v.GetType().IsGenericType:
				var nl = (IList)New(v.GetType());
				foreach (var x in l) nl.Add(CopyValue(x, map, depth));
				return nl;
		}
		if (v.GetType().IsValueType || depth > 10) return v;
		var n = New(v.GetType());
		CopyFields(v, n, map, depth + 1);
		return n;
	}
	internal static bool Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions opt) {
		bool found = false;
		if (g.Live) foreach (var c in g.comps.ToArray()) {
			if (!(c is MonoBehaviour m) || m.destroyed) continue;
			foreach (var mi in ScriptInfo.Messages(m.GetType(), name)) {
				var ps = mi.GetParameters();
				if (ps.Length == 1 && !(hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))) continue;
				found = true;
				if (Call(m, mi, ps.Length == 1 ? new[] { arg } : null) is IEnumerator e) StartCo(m, e);
				break;
			}
		}
		if (!found && opt == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
		return found;
	}
	internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e) {
		if (e == null) return null;
		if (!m.go.Live) { Debug.LogError($"Coroutine couldn't be started because the the game object '{m.name}' is inactive!"); return null; }
		var c = new Coroutine { e = e, owner = m };
		m.cos.Add(c); cos.Add(c);
		Run(c);
		return c;
	}
	internal static void Stop(Coroutine c) { c.done = true; c.owner.cos.Remove(c); }
	static void StopAll(MonoBehaviour m) { foreach (var c in m.cos) c.done = true; m.cos.Clear(); }
	static void Run(Coroutine c) {
		while (!c.done) {
			c.frame = Time.frameCount; c.mode = 0;
			bool more;
			try { more = c.e.MoveNext(); } catch (Exception x) { Debug.LogException(x, c.owner); more = false; }
			if (c.done) return;
			if (!more) { Stop(c); if (c.waiter != null && !c.waiter.done) Run(c.waiter); return; }
			switch (c.e.Current) {
				case WaitForSeconds w: c.mode = 1; c.wake = Time.time + w.s; return;
				// This resumes after LateUpdate with nothing rendered; Unity resumes after the
				// frame is rendered.
				case WaitForEndOfFrame _: c.mode = 2; return;
				case Coroutine k: if (k.done) continue; k.waiter = c; c.mode = 3; return;
				case IEnumerator ie: var n = StartCo(c.owner, ie); if (n == null || n.done) continue; n.waiter = c; c.mode = 3; return;
				// Any other yielded value, such as an AsyncOperation, resumes on the next frame
				// here; Unity waits until such an operation is done.
				default: return;
			}
		}
	}
	static void RunCos(bool endOfFrame) {
		foreach (var c in cos.ToArray())
			if (!c.done && (endOfFrame ? c.mode == 2 : c.frame != Time.frameCount && (c.mode == 0 || c.mode == 1 && Time.time >= c.wake))) Run(c);
		cos.RemoveAll(c => c.done);
	}
	static bool Ready(MonoBehaviour m) => m.onEnabled && !m.destroyed && m.enabled && m.go.activeInHierarchy;
	/// <summary>
	/// A frame here runs Start, Update, coroutines, LateUpdate, end-of-frame coroutines, due
	/// destroys and a pending level load, with no physics step or rendering, unlike Unity.
	/// </summary>
	internal static void Frame() {
		Time.Advance();
		var a = scripts.ToArray();
		foreach (var m in a) if (!m.started && Ready(m)) { m.started = true; if (Call(m, m.ti.start) is IEnumerator e) StartCo(m, e); }
		foreach (var m in a) if (m.started && m.ti.update != null && Ready(m)) Call(m, m.ti.update);
		RunCos(false);
		foreach (var m in a) if (m.started && m.ti.lateUpdate != null && Ready(m)) Call(m, m.ti.lateUpdate);
		RunCos(true);
		if (toDestroy.Count > 0) {
			var due = toDestroy.Where(d => d.t <= Time.time).ToList();
			toDestroy.RemoveAll(d => d.t <= Time.time);
			foreach (var d in due) DestroyNow(d.o);
		}
		Input.EndFrame();
		if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadLevel(l); }
	}
	internal static void LoadLevel(string name) {
		int index = EngineHost.levelNames.IndexOf(name);
		if (index < 0) { Debug.LogError($"Level '{name}' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
		foreach (var g in objects.ToArray()) if (g.transform.p == null && !g.kept) DestroyNow(g);
		toDestroy.RemoveAll(d => Object.IsNull(d.o));
		Application.loadedLevelName = name; Application.loadedLevel = index;
		defer++;
		// A level here is built by calling a registered method rather than being loaded from a
		// scene file as in Unity.
		try { EngineHost.levels[name](); } catch (Exception e) { Debug.LogException(e); } finally { defer--; }
		foreach (var g in objects.ToArray()) if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed && g.activeInHierarchy) Wake(m);
		foreach (var m in scripts.ToArray()) if (m.awoken && Ready(m)) Call(m, m.ti.onLevelWasLoaded, new object[] { index });
	}
}
}
