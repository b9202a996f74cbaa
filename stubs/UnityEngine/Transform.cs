// Stand-in for the Unity engine (UnityEngine): Transform with its parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public enum Space { World, Self }

public class Transform : Component, IEnumerable {
	Vector3 _lp, _ls = Vector3.one;
	Quaternion _lr = Quaternion.identity;
	Transform _p;
	internal static int version; // bumped by every change of any transform: colliders cache their world bounds on it
	internal Vector3 lp { get => _lp; set { _lp = value; version++; } }
	internal Vector3 ls { get => _ls; set { _ls = value; version++; } }
	internal Quaternion lr { get => _lr; set { _lr = value; version++; } }
	internal Transform p { get => _p; set { _p = value; version++; } }
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition { get => lp; set => lp = value; }
	public Vector3 localScale { get => ls; set => ls = value; }
	public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
	public Vector3 position { get => p == null ? lp : p.TransformPoint(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
	public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	/// <summary>
	/// Multiplies the local scales axis by axis, ignoring rotations, unlike Unity, whose lossyScale
	/// takes parent rotations into account, so a non-uniformly scaled parent with a rotated child
	/// can give a different value here.
	/// </summary>
	public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
	public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
	public Vector3 right => rotation * Vector3.right;
	public Vector3 up => rotation * Vector3.up;
	public Transform parent { get => p; set => SetParent(value); }
	public Transform root => p == null ? this : p.root;
	public Transform GetChild(int i) => children[i];
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	public void SetParent(Transform np, bool worldPositionStays = true) {
		if (np == p) return;
		Vector3 pos = position, sc = lossyScale; var rot = rotation;
		bool was = go.Live;
		p?.children.Remove(this);
		p = np; np?.children.Add(this);
		if (worldPositionStays) {
			position = pos; rotation = rot;
			var ps = np == null ? Vector3.one : np.lossyScale;
			ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
		}
		if (go.Live != was && Engine.defer == 0) { if (was) Engine.Deactivate(go); else Engine.Activate(go); }
	}
	static float Div(float a, float b) => b == 0 ? 0 : a / b;
	public Vector3 TransformPoint(Vector3 v) { v = _lp + _lr * Vector3.Scale(_ls, v); return _p == null ? v : _p.TransformPoint(v); }
	public Vector3 InverseTransformPoint(Vector3 v) {
		if (p != null) v = p.InverseTransformPoint(v);
		v = Quaternion.Inverse(lr) * (v - lp);
		return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
	}
	public void Rotate(Vector3 euler, Space space = Space.Self) { var q = Quaternion.Euler(euler); if (space == Space.Self) lr = lr * q; else rotation = q * rotation; }
	public void Rotate(float x, float y, float z, Space space = Space.Self) => Rotate(new Vector3(x, y, z), space);
	public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
	public void LookAt(Vector3 target, Vector3 up) { var d = target - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, up); }
	public Transform Find(string path) {
		var t = this;
		foreach (var n in path.Split('/')) { t = t.children.Find(c => c.go.name == n); if (t == null) return null; }
		return t;
	}
}
}
