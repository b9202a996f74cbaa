// Stand-in for the Unity engine (UnityEngine): Resources.Load reading the project's data files (<path>.json prefabs and assets, <path>.txt text assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

public class TextAsset : Object {
	public string text { get; internal set; }
	public override string ToString() => text;
}

public static class Resources {
	public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
	static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
	static readonly HashSet<string> loading = new HashSet<string>();
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	internal static void Reset() => cache.Clear();
	public static Object Load(string path) {
		if (string.IsNullOrEmpty(path)) return null;
		if (cache.TryGetValue(path, out var o)) return o;
		if (!loading.Add(path)) { Debug.LogError("Resources: " + path + " refers to itself"); return null; }
		try { o = Read(path); } finally { loading.Remove(path); }
		return cache[path] = o;
	}
	public static Object Load(string path, Type t) => Adapt(Load(path), t, false) as Object;

	static Object Read(string path) {
		string f = Path.Combine(root, path), n = Path.GetFileName(path);
		if (File.Exists(f + ".txt")) return new TextAsset { name = n, text = File.ReadAllText(f + ".txt") };
		if (!File.Exists(f + ".json")) return null;
		using var doc = JsonDocument.Parse(File.ReadAllText(f + ".json"), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
		var r = doc.RootElement;
		if (!r.TryGetProperty("asset", out var a)) return Prefab(r, n);
		var t = FindType(a.GetString());
		if (t == null) return null;
		var o = t == typeof(Texture2D) ? Tex(r) : (Object)Engine.New(t);
		o.name = n;
		if (t != typeof(Texture2D)) Fill(o, r, null);
		return o;
	}
	// Optional "fill" colour (default white) and "rows" of characters mapped by "palette" to colours, the first row being the top (y = height-1).
	static Texture2D Tex(JsonElement r) {
		var tx = new Texture2D(r.GetProperty("width").GetInt32(), r.GetProperty("height").GetInt32());
		var fill = r.TryGetProperty("fill", out var f) ? (Color)Conv(f, typeof(Color), null) : Color.white;
		tx.SetPixels(Enumerable.Repeat(fill, tx.width * tx.height).ToArray());
		if (r.TryGetProperty("rows", out var rows)) {
			var pal = r.GetProperty("palette"); int y = tx.height - 1;
			foreach (var row in rows.EnumerateArray()) {
				var s = row.GetString();
				for (int x = 0; x < s.Length && x < tx.width; x++) if (pal.TryGetProperty(s[x].ToString(), out var c)) tx.SetPixel(x, y, (Color)Conv(c, typeof(Color), null));
				y--;
			}
		}
		return tx;
	}
	static GameObject Prefab(JsonElement r, string n) {
		var comps = new List<(Component, JsonElement)>();
		GameObject g;
		if (r.TryGetProperty("variantOf", out var v)) {
			if (!(Load(v.GetString()) is GameObject b)) { Debug.LogError("Resources: variant base " + v + " not found"); return null; }
			g = (GameObject)Engine.Clone(b, true)[b];
			g.name = r.TryGetProperty("name", out var nm) ? nm.GetString() : n;
			Head(g, r);
			if (r.TryGetProperty("components", out var cs)) foreach (var c in cs.EnumerateArray()) {
				var t = FindType(c.GetProperty("type").GetString());
				if (t != null) comps.Add((g.GetComponent(t) ?? Engine.AddComponent(g, t), c));
			}
		} else {
			Engine.assetMode++;
			try { g = Build(r, null, n, comps); } finally { Engine.assetMode--; }
		}
		foreach (var (c, j) in comps) Fill(c, j, g);
		return g;
	}
	static GameObject Build(JsonElement e, Transform parent, string n, List<(Component, JsonElement)> comps) {
		var g = new GameObject(e.TryGetProperty("name", out var nm) ? nm.GetString() : n);
		if (parent != null) { g.transform.p = parent; parent.children.Add(g.transform); }
		Head(g, e);
		if (e.TryGetProperty("components", out var cs)) foreach (var c in cs.EnumerateArray()) {
			var t = FindType(c.GetProperty("type").GetString());
			if (t != null) comps.Add((t == typeof(Transform) || t == typeof(MeshRenderer) ? g.GetComponent(t) ?? Engine.AddComponent(g, t) : Engine.AddComponent(g, t), c));
		}
		if (e.TryGetProperty("children", out var ch)) foreach (var c in ch.EnumerateArray()) Build(c, g.transform, "GameObject", comps);
		return g;
	}
	static void Head(GameObject g, JsonElement e) {
		foreach (var p in e.EnumerateObject()) switch (p.Name) {
			case "tag": g.tag = p.Value.GetString(); break;
			case "layer": g.layer = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : LayerMask.NameToLayer(p.Value.GetString()); break;
			case "active": g.active = p.Value.GetBoolean(); break;
			case "position": g.transform.lp = (Vector3)Conv(p.Value, typeof(Vector3), null); break;
			case "rotation": g.transform.lr = Quaternion.Euler((Vector3)Conv(p.Value, typeof(Vector3), null)); break;
			case "scale": g.transform.ls = (Vector3)Conv(p.Value, typeof(Vector3), null); break;
		}
	}
	static void Fill(object o, JsonElement j, GameObject root) {
		var t = o.GetType();
		foreach (var p in j.EnumerateObject()) {
			if (p.Name == "type" || p.Name == "asset") continue;
			var m = Member(t, p.Name.TrimStart('@')); // "@type" names a field called type
			if (m is FieldInfo f) f.SetValue(o, Conv(p.Value, f.FieldType, root));
			else if (m is PropertyInfo pi) pi.SetValue(o, Conv(p.Value, pi.PropertyType, root));
			else Debug.LogWarning("Resources: " + t.Name + " has no field " + p.Name);
		}
	}
	static MemberInfo Member(Type t, string n) {
		const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var b = t; b != null; b = b.BaseType) if (b.GetField(n, bf) is FieldInfo f) return f;
		for (var b = t; b != null; b = b.BaseType) if (b.GetProperty(n, bf) is PropertyInfo p && p.CanWrite) return p;
		return null;
	}
	static object Conv(JsonElement v, Type t, GameObject root) {
		var k = v.ValueKind;
		if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
		if (k == JsonValueKind.Object && v.TryGetProperty("res", out var res)) return Adapt(Load(res.GetString()), t, true);
		if (k == JsonValueKind.Object && v.TryGetProperty("ref", out var rf)) {
			var path = rf.GetString();
			var g = path == "" ? root : root?.transform.Find(path)?.go;
			if (g == null) { Debug.LogError("Resources: ref " + path + " not found"); return null; }
			return Adapt(v.TryGetProperty("type", out var ty) ? g.GetComponent(FindType(ty.GetString())) : g, t, true);
		}
		if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
		if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.Number && v.GetDouble() != 0;
		if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
		if (t.IsPrimitive) return Convert.ChangeType(k == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble(), t, CultureInfo.InvariantCulture);
		if (t == typeof(LayerMask)) return (LayerMask)(k == JsonValueKind.Number ? v.GetInt32() : LayerMask.GetMask(k == JsonValueKind.String ? new[] { v.GetString() } : v.EnumerateArray().Select(x => x.GetString()).ToArray()));
		if (k == JsonValueKind.Array && t.IsValueType) {
			var f = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
			float F(int i, float d = 0) => i < f.Length ? f[i] : d;
			if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
			if (t == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
			if (t == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
			if (t == typeof(Quaternion)) return new Quaternion(F(0), F(1), F(2), F(3, 1));
			if (t == typeof(Color)) return new Color(F(0), F(1), F(2), F(3, 1));
		}
		if (t.IsArray && k == JsonValueKind.Array) {
			var items = v.EnumerateArray().ToList(); var a = Array.CreateInstance(t.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(Conv(items[i], t.GetElementType(), root), i);
			return a;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && k == JsonValueKind.Array) {
			var l = (IList)Activator.CreateInstance(t);
			foreach (var x in v.EnumerateArray()) l.Add(Conv(x, t.GetGenericArguments()[0], root));
			return l;
		}
		if (k == JsonValueKind.Object && !t.IsAbstract) { var o = Engine.New(t); Fill(o, v, root); return o; }
		Debug.LogError("Resources: cannot read " + v.GetRawText() + " as " + t.Name);
		return t.IsValueType ? Activator.CreateInstance(t) : null;
	}
	static object Adapt(Object o, Type t, bool complain) {
		if (o == null || t.IsInstanceOfType(o)) return o;
		var g = o as GameObject ?? (o as Component)?.go;
		if (g != null && t == typeof(GameObject)) return g;
		if (g != null && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
		if (complain) Debug.LogError("Resources: " + o.name + " is not a " + t.Name);
		return null;
	}
	// A class name: an engine type, else a type by that simple name in the loaded assemblies (the game's assembly is loaded if needed).
	internal static Type FindType(string n) {
		if (types.TryGetValue(n, out var t)) return t;
		t = typeof(Object).Assembly.GetType("UnityEngine." + n) ?? Scan(n);
		if (t == null) { try { Assembly.Load("Game"); } catch (Exception) { } t = Scan(n); }
		if (t == null) Debug.LogError("Resources: unknown type " + n);
		return types[n] = t;
	}
	static Type Scan(string n) {
		foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) {
			if (a.IsDynamic) continue;
			Type[] ts; try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
			foreach (var x in ts) if (x.Name == n && typeof(Object).IsAssignableFrom(x)) return x;
		}
		return null;
	}
}
}
