// Stand-in for the Unity engine (UnityEngine): vectors, quaternions, colours, Mathf, Random, Bounds, Ray, LayerMask, Gradient.
using System;
using System.Globalization;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public float magnitude => (float)Math.Sqrt(x * x + y * y);
	public float sqrMagnitude => x * x + y * y;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
	public override string ToString() => $"({F(x)}, {F(y)})";
	internal static string F(float f) => f.ToString("F1", CultureInfo.InvariantCulture);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	/// <summary>
	/// An index other than 0 or 1 reads or writes z in this stub, whereas Unity throws
	/// IndexOutOfRangeException for any index outside 0 to 2.
	/// </summary>
	public float this[int i] { get => i == 0 ? x : i == 1 ? y : z; set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public float sqrMagnitude => x * x + y * y + z * z;
	public Vector3 normalized => Normalize(this);
	public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float SqrMagnitude(Vector3 v) => v.sqrMagnitude;
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
	public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
	public override string ToString() => $"({Vector2.F(x)}, {Vector2.F(y)}, {Vector2.F(z)})";
}

public struct Vector4 {
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public override string ToString() => $"({Vector2.F(x)}, {Vector2.F(y)}, {Vector2.F(z)}, {Vector2.F(w)})";
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z); var t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
	public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1;
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		axis = axis.normalized; float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public Vector3 eulerAngles {
		get {
			float r12 = 2 * (y * z - x * w), ex, ey, ez;
			if (Math.Abs(r12) < 0.99999f) {
				ex = (float)Math.Asin(-r12);
				ey = (float)Math.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y));
				ez = (float)Math.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z));
			} else {
				ex = r12 < 0 ? Mathf.PI / 2 : -Mathf.PI / 2; ez = 0;
				ey = (float)Math.Atan2(-2 * (x * z - y * w), 1 - 2 * (y * y + z * z));
			}
			return new Vector3(Deg(ex), Deg(ey), Deg(ez));
		}
		set { this = Euler(value); }
	}
	static float Deg(float r) { float d = r * Mathf.Rad2Deg % 360; return d < 0 ? d + 360 : d; }
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		var f = forward.normalized; if (f.sqrMagnitude == 0) return identity;
		var r = Vector3.Cross(up, f).normalized;
		if (r.sqrMagnitude == 0) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f).normalized;
		var u = Vector3.Cross(f, r);
		float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z, t = m00 + m11 + m22, s;
		if (t > 0) { s = (float)Math.Sqrt(t + 1) * 2; return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4); }
		if (m00 > m11 && m00 > m22) { s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
		if (m11 > m22) { s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s); }
		s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
	}
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
		return Norm(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float d = Dot(a, b);
		if (d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		if (d > 0.9995f) return Lerp(a, b, t);
		float th = (float)Math.Acos(d), sa = (float)Math.Sin((1 - t) * th) / (float)Math.Sin(th), sb = (float)Math.Sin(t * th) / (float)Math.Sin(th);
		return new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb);
	}
	static Quaternion Norm(Quaternion q) { float m = (float)Math.Sqrt(Dot(q, q)); return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }
	public override string ToString() => $"({Vector2.F(x)}, {Vector2.F(y)}, {Vector2.F(z)}, {Vector2.F(w)})";
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1);
	public static Color black => new Color(0, 0, 0);
	public static Color red => new Color(1, 0, 0);
	public static Color green => new Color(0, 1, 0);
	public static Color clear => new Color(0, 0, 0, 0);
	public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }
	public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
	public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
	public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
	public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
	public static Color operator *(float d, Color x) => x * d;
	public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d, x.a / d);
	/// <summary>
	/// Colours compare exactly here, component by component, whereas Unity compares them as Vector4
	/// with a small tolerance, so nearly equal colours count as different in this stub.
	/// </summary>
	public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
	public static bool operator !=(Color x, Color y) => !(x == y);
	public override bool Equals(object o) => o is Color c && this == c;
	public override int GetHashCode() => r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public static class Mathf {
	public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Infinity = float.PositiveInfinity;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int i) => Math.Abs(i);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float MoveTowards(float c, float t, float d) => Math.Abs(t - c) <= d ? t : c + Math.Sign(t - c) * d;
	public static float Round(float f) => (float)Math.Round(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
	public static float Floor(float f) => (float)Math.Floor(f);
	public static float Ceil(float f) => (float)Math.Ceiling(f);
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Pow(float f, float p) => (float)Math.Pow(f, p);
	public static float Sin(float f) => (float)Math.Sin(f);
	public static float Cos(float f) => (float)Math.Cos(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Repeat(float t, float len) => Clamp(t - Floor(t / len) * len, 0, len);
}

public static class Random {
	static int _seed;
	/// <summary>
	/// The generator starts from seed 0, so every run repeats the same sequence, unlike Unity,
	/// which seeds randomly at startup; because System.Random is used, a given seed also yields
	/// other numbers than Unity's.
	/// </summary>
	static System.Random rng = new System.Random(0);
	public static int seed { get => _seed; set { _seed = value; rng = new System.Random(value); } }
	internal static void Reset() => seed = 0;
	/// <summary>
	/// NextDouble never returns 1, so value and the float Range never reach their upper bound here,
	/// while Unity's can return it.
	/// </summary>
	public static float value => (float)rng.NextDouble();
	public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
	public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	public static Vector2 insideUnitCircle { get { float a = Range(0, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
}

public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;
	public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
	public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
	public override string ToString() => $"Center: {center}, Extents: {extents}";
}

public struct Ray {
	Vector3 o, d;
	public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
	public Vector3 origin { get => o; set => o = value; }
	public Vector3 direction { get => d; set => d = value.normalized; }
	public Vector3 GetPoint(float dist) => o + d * dist;
}

public struct LayerMask {
	public int value;
	public static implicit operator int(LayerMask m) => m.value;
	public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	/// <summary>
	/// Layer names come from this fixed table rather than from project settings as in Unity; slots
	/// not named below stay null.
	/// </summary>
	static readonly string[] names = new string[32];
	static LayerMask() {
		names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		names[8] = "ground"; names[9] = "hex"; names[10] = "unit"; names[11] = "wall"; names[12] = "house"; names[13] = "MUI"; names[14] = "baseElement";
	}
	public static int NameToLayer(string n) => Array.IndexOf(names, n);
	public static int GetMask(params string[] n) { int m = 0; foreach (var s in n) { int l = NameToLayer(s); if (l >= 0) m |= 1 << l; } return m; }
}

[Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
[Serializable] public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

[Serializable]
public class Gradient {
	public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
	public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
	public Color Evaluate(float t) {
		var c = Key(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, t);
		c.a = Key(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(0, 0, 0, alphaKeys[i].alpha), t).a;
		return c;
	}
	static Color Key(int n, Func<int, float> time, Func<int, Color> val, float t) {
		if (t <= time(0)) return val(0);
		for (int i = 1; i < n; i++) if (t <= time(i)) return Color.Lerp(val(i - 1), val(i), (t - time(i - 1)) / Math.Max(time(i) - time(i - 1), 1e-6f));
		return val(n - 1);
	}
}
}
