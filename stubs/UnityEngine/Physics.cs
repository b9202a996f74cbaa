// Stand-in for the Unity engine (UnityEngine): colliders and ray casts against their world axis-aligned bounds (no physics simulation).
using System;

namespace UnityEngine {

public class Collider : Component {
	public bool enabled = true;
	internal virtual bool Local(out Bounds b) { b = default; return false; }
	int ver = -1; Bounds local, world;
	internal bool World(out Bounds w) {
		if (!Local(out var lb)) { w = default; return false; }
		if (ver != Transform.version || lb.center != local.center || lb.extents != local.extents) { local = lb; world = Physics.WorldBounds(transform, lb); ver = Transform.version; }
		w = world; return true;
	}
}
public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
	internal override bool Local(out Bounds b) { b = new Bounds(center, size); return true; }
}
public class MeshCollider : Collider {
	public Mesh sharedMesh;
	internal override bool Local(out Bounds b) {
		var m = sharedMesh ? sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
		b = m ? m.bounds : default; return m;
	}
}

public struct RaycastHit {
	public Vector3 point, normal;
	public float distance;
	public Collider collider;
}

public static class Physics {
	public const int DefaultRaycastLayers = ~4;
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(new Ray(origin, direction), 0, out hit, maxDistance, layerMask);
	public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(ray, 0, out hit, maxDistance, layerMask);
	public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(new Ray(origin, direction), radius, out hit, maxDistance, layerMask);
	// Nearest enabled collider on an active object in the mask; a sphere cast tests the bounds grown by the radius and reports the contact on the bounds.
	static bool Cast(Ray r, float rad, out RaycastHit hit, float max, int mask) {
		hit = default; bool any = false;
		// Each collider is tested only through its world axis-aligned bounds, unlike Unity, which
		// tests the collider's real shape, so a rotated box or a mesh collider can be hit here
		// where Unity would miss it, and the normal is always an axis direction.
		foreach (var c in Engine.colliders) {
			if (!c.enabled || (mask & 1 << c.go.layer) == 0 || !c.go.activeInHierarchy || !c.World(out var b)) continue;
			var e = b; e.extents += Vector3.one * rad;
			if (!Hit(r, e, out float d, out Vector3 n) || d > max || any && d >= hit.distance) continue;
			var p = r.GetPoint(d);
			if (rad > 0) p = Vector3.Min(Vector3.Max(p, b.min), b.max);
			hit = new RaycastHit { point = p, normal = n, distance = d, collider = c }; any = true;
		}
		return any;
	}
	static bool Hit(Ray r, Bounds b, out float d, out Vector3 n) {
		float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; d = 0; n = default;
		Vector3 o = r.origin, dir = r.direction, mn = b.min, mx = b.max;
		for (int i = 0; i < 3; i++) {
			if (Math.Abs(dir[i]) < 1e-9f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
			float t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
			if (t1 > t2) (t1, t2) = (t2, t1);
			if (t1 > tmin) { tmin = t1; axis = i; }
			if (t2 < tmax) tmax = t2;
			if (tmin > tmax) return false;
		}
		if (axis < 0 || tmin < 0) return false;
		d = tmin; n[axis] = -Math.Sign(dir[axis]); return true;
	}
	internal static Bounds WorldBounds(Transform t, Bounds lb) {
		var r = t.rotation; var e = Vector3.Scale(lb.extents, t.lossyScale);
		Vector3 x = r * new Vector3(e.x, 0, 0), y = r * new Vector3(0, e.y, 0), z = r * new Vector3(0, 0, e.z);
		return new Bounds(t.TransformPoint(lb.center), 2 * new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z)));
	}
}
}
