// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes, text meshes, textures, shaders, lights, cameras (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine {

public class Material : Object {
	internal Dictionary<string, object> props = new Dictionary<string, object>();
	public Shader shader;
	internal Material() { }
	public Material(Material m) { name = m.name; shader = m.shader; props = new Dictionary<string, object>(m.props); }
	public Material(Shader s) { shader = s; }
	internal override Object CloneAsset() => new Material(this);
	T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
	public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
	public void SetColor(string n, Color c) => props[n] = c;
	public Color GetColor(string n) => Get(n, Color.white);
	public void SetFloat(string n, float f) => props[n] = f;
	public float GetFloat(string n) => Get(n, 0f);
	public void SetTexture(string n, Texture t) => props[n] = t;
	public Texture GetTexture(string n) => Get<Texture>(n, null);
	public void SetTextureOffset(string n, Vector2 v) => props[n + "@offset"] = v;
	public Vector2 GetTextureOffset(string n) => Get(n + "@offset", Vector2.zero);
}

public class Shader : Object {
	static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
	internal static void Reset() => globals.Clear();
	/// <summary>
	/// Always returns a new shader with the given name, unlike Unity, which returns null when no
	/// shader of that name exists, so a misspelt name never shows up as a null here.
	/// </summary>
	public static Shader Find(string n) => new Shader { name = n };
	public static void SetGlobalFloat(string n, float v) => globals[n] = v;
	public static void SetGlobalColor(string n, Color v) => globals[n] = v;
	public static void SetGlobalTexture(string n, Texture v) => globals[n] = v;
	public static float GetGlobalFloat(string n) => globals.TryGetValue(n, out var v) && v is float f ? f : 0;
	public static Color GetGlobalColor(string n) => globals.TryGetValue(n, out var v) && v is Color c ? c : default;
}

public static class RenderSettings {
	public static Color ambientLight, fogColor;
	public static bool fog;
	public static float fogDensity;
	internal static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f); fogColor = new Color(0.5f, 0.5f, 0.5f); fog = false; fogDensity = 0.01f; }
}

public static class Gizmos {
	public static Color color;
	/// <summary>
	/// Draws nothing here, unlike Unity, which draws the line in the Scene view while gizmos are
	/// being drawn.
	/// </summary>
	public static void DrawLine(Vector3 a, Vector3 b) { }
}

public class Texture : Object {
	internal int w, h;
	public int width => w;
	public int height => h;
}

public class Texture2D : Texture {
	Color[] px;
	public Texture2D(int width, int height) { w = width; h = height; px = new Color[w * h]; }
	/// <summary>
	/// Out-of-range coordinates always wrap around, which matches Unity only under its default
	/// Repeat wrap mode; this stub has no clamp mode. For example, x = -1 on a width of 4 gives
	/// column 3.
	/// </summary>
	int I(int x, int y) => ((y % h + h) % h) * w + (x % w + w) % w;
	public Color GetPixel(int x, int y) => px[I(x, y)];
	public void SetPixel(int x, int y, Color c) => px[I(x, y)] = c;
	public void SetPixels(Color[] c) => px = (Color[])c.Clone();
	internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.px = (Color[])px.Clone(); return t; }
}

public class Mesh : Object {
	Vector3[] vs = new Vector3[0];
	Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
	Color[] cs = new Color[0];
	int[] tris = new int[0];
	public Bounds bounds { get; set; }
	public Vector3[] vertices { get => (Vector3[])vs.Clone(); set { vs = (Vector3[])value.Clone(); RecalculateBounds(); } }
	public Vector2[] uv { get => (Vector2[])uv0.Clone(); set => uv0 = (Vector2[])value.Clone(); }
	public Vector2[] uv2 { get => (Vector2[])uv1.Clone(); set => uv1 = (Vector2[])value.Clone(); }
	public Color[] colors { get => (Color[])cs.Clone(); set => cs = (Color[])value.Clone(); }
	public int[] triangles { get => (int[])tris.Clone(); set { tris = (int[])value.Clone(); RecalculateBounds(); } }
	public void Clear() { vs = new Vector3[0]; uv0 = uv1 = new Vector2[0]; cs = new Color[0]; tris = new int[0]; bounds = default; }
	public void RecalculateBounds() {
		if (vs.Length == 0) { bounds = default; return; }
		var b = new Bounds(vs[0], Vector3.zero);
		foreach (var v in vs) b.Encapsulate(v);
		bounds = b;
	}
	/// <summary>
	/// Empty here, unlike Unity, which computes vertex normals from the triangles; this stub keeps
	/// no normals at all.
	/// </summary>
	public void RecalculateNormals() { }
}

public class MeshFilter : Component {
	public Mesh sharedMesh;
	bool own;
	public Mesh mesh {
		get {
			if (sharedMesh == null) { sharedMesh = new Mesh(); own = true; }
			else if (!own) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); sharedMesh.name += " Instance"; own = true; }
			return sharedMesh;
		}
		set { sharedMesh = value; own = false; }
	}
}

public class Renderer : Component {
	public bool enabled = true;
	[SerializeField] Material[] m_Materials = new Material[0];
	bool own;
	public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; own = false; } }
	public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); own = false; } }
	public Material material { get => materials.FirstOrDefault(); set => sharedMaterial = value; }
	public Material[] materials {
		get {
			if (!own) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); own = true; }
			return (Material[])m_Materials.Clone();
		}
		set => sharedMaterials = value;
	}
	public Bounds bounds {
		get {
			Bounds lb;
			if (GetComponent<TextMesh>() is TextMesh tm) lb = tm.LocalBounds();
			else if (GetComponent<MeshFilter>()?.sharedMesh is Mesh m && m) lb = m.bounds;
			else return new Bounds(transform.position, Vector3.zero);
			return Physics.WorldBounds(transform, lb);
		}
	}
}
public class MeshRenderer : Renderer { }

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum TextAlignment { Left, Center, Right }

[RequireComponent(typeof(MeshRenderer))]
public class TextMesh : Component {
	public string text = "";
	public Color color = Color.white;
	public TextAnchor anchor;
	public TextAlignment alignment;
	public float characterSize = 1, lineSpacing = 1;
	public int fontSize;
	public bool richText = true;
	static readonly Regex tags = new Regex("<[^>]*>");
	// A line is 0.1 * characterSize * fontSize (13 by default) high and a character half as wide.
	internal Bounds LocalBounds() {
		var t = richText ? tags.Replace(text ?? "", "") : text ?? "";
		if (t.Length == 0) return default;
		var lines = t.Split('\n');
		float lh = 0.1f * characterSize * (fontSize > 0 ? fontSize : 13), w = lines.Max(l => l.Length) * lh * 0.5f, hh = lines.Length * lh * lineSpacing;
		int a = (int)anchor;
		return new Bounds(new Vector3(a % 3 == 0 ? w / 2 : a % 3 == 2 ? -w / 2 : 0, a / 3 == 0 ? -hh / 2 : a / 3 == 2 ? hh / 2 : 0, 0), new Vector3(w, hh, 0));
	}
}

public class Light : Behaviour {
	public Color color = Color.white;
	public float intensity = 1;
}

// A plain orthographic projection from the camera's transform: orthographicSize world units from the screen's centre to its top.
public class Camera : Behaviour {
	public float orthographicSize = 5, nearClipPlane = 0.3f;
	public static Camera main => Engine.cameras.Find(c => c.enabled && c.go.activeInHierarchy && c.go.tag == "MainCamera");
	float Ppu => Screen.height / 2f / orthographicSize;
	public Vector3 ScreenToWorldPoint(Vector3 s) {
		var t = transform;
		return t.position + t.right * ((s.x - Screen.width / 2f) / Ppu) + t.up * ((s.y - Screen.height / 2f) / Ppu) + t.forward * s.z;
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		var t = transform; var d = w - t.position;
		return new Vector3(Screen.width / 2f + Vector3.Dot(d, t.right) * Ppu, Screen.height / 2f + Vector3.Dot(d, t.up) * Ppu, Vector3.Dot(d, t.forward));
	}
	public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
}
}
