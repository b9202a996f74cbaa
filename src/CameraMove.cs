/*
 * Moves a camera pivot by mouse drag and wheel zoom read from MUI_Input. The camera is placed at
 * an offset blended between near and far by zoom, and it looks at the pivot. Static fields expose
 * the single instance. LookAt, SavePos, RestorePos and UpdateBoundaries do nothing until an
 * instance has run Awake. After UpdateBoundaries, each Apply clamps the pivot's x and z to the box
 * around the living units.
 */
using UnityEngine;

// Sits on the camera pivot (tp); the camera (t) looks at the pivot from an offset set by the zoom (0 near .. 1 far).
[System.Serializable]
public class CameraMove : MonoBehaviour
{
	public Transform cam;
	/// <summary>
	/// Offset at zoom 0, in the pivot's rotated frame.
	/// </summary>
	public Vector3 nearOffset = new Vector3(0, 8, -8);
	public Vector3 farOffset = new Vector3(0, 45, -35);
	public float dragSpeed = 1f;
	public float zoomSpeed = 0.5f;
	/// <summary>
	/// Extra room around the units' box, added on every axis.
	/// </summary>
	public float margin = 10f;

	[System.NonSerialized] public static Transform t;
	[System.NonSerialized] public static Transform tp;
	[System.NonSerialized] public static float zoom = 0.5f;
	[System.NonSerialized] public static bool locZoom;

	[System.NonSerialized] static CameraMove inst;
	/// <summary>
	/// False until UpdateBoundaries finds a living unit.
	/// </summary>
	[System.NonSerialized] static bool bounded;
	[System.NonSerialized] static Vector3 min;
	[System.NonSerialized] static Vector3 max;
	[System.NonSerialized] static Vector3 savedPos;
	[System.NonSerialized] static float savedZoom;
	private bool canDrag;

	public void Awake()
	{
		inst = this;
		tp = transform;
		if (!cam && Camera.main) cam = Camera.main.transform;
		// Without any camera, t is the pivot itself and Apply skips placing it.
		t = cam ? cam : transform;
		bounded = false;
		Apply();
	}

	public void Update()
	{
		// Decided on press: a drag moves the camera only if it began off the UI and off the
		// baseElement layer.
		if (Input.GetMouseButtonDown(0)) canDrag = !MUI_Input.downUI && (!MUI_Input.hitObject || MUI_Input.hitObject.layer != LayerMask.NameToLayer("baseElement"));
		if (LockCameraMove.activated) return;
		if (MUI_Input.drag && canDrag)
		{
			Vector3 r = t.right; r.y = 0;
			Vector3 f = t.forward; f.y = 0;
			// Drag scales with camera distance over screen height. At zoom 0.5 the offset is
			// (0,26.5,-21.5), about 34.1 long. With height 1000, 100 pixels of drag move about 3.4
			// units.
			float k = dragSpeed * (nearOffset + (farOffset - nearOffset) * zoom).magnitude / MUI_Screen.height;
			// Flattened camera axes keep the pivot's height. Subtracting makes the ground follow
			// the mouse.
			tp.position -= (r.normalized * MUI_Input.vDrag.x + f.normalized * MUI_Input.vDrag.y) * k;
		}
		// A positive wheel value lowers zoom and brings the camera nearer. The result is clamped
		// to 0..1.
		if (MUI_Input.zoom && !locZoom) zoom = Mathf.Clamp01(zoom - MUI_Input.zoomVal * zoomSpeed);
		Apply();
	}

	void Apply()
	{
		if (bounded)
		{
			Vector3 p = tp.position;
			p.x = Mathf.Clamp(p.x, min.x, max.x);
			p.z = Mathf.Clamp(p.z, min.z, max.z);
			tp.position = p;
		}
		if (t == tp) return;
		t.position = tp.position + tp.rotation * Vector3.Lerp(nearOffset, farOffset, zoom);
		t.LookAt(tp.position);
	}

	public static void LookAt(Vector3 pos)
	{
		if (!inst) return;
		// Keeps the pivot's height and moves only across the ground.
		pos.y = tp.position.y;
		tp.position = pos;
		inst.Apply();
	}

	public static void SavePos()
	{
		if (!inst) return;
		savedPos = tp.position;
		savedZoom = zoom;
	}

	public static void RestorePos()
	{
		if (!inst) return;
		tp.position = savedPos;
		zoom = savedZoom;
		inst.Apply();
	}

	// the camera may move over the area of the living units (and a margin)
	public static void UpdateBoundaries()
	{
		if (!inst) return;
		Unit[] units = UnitManager.GetAllUnits();
		bounded = false;
		if (units == null) return;
		foreach (Unit u in units)
		{
			if (!u || !u.IsAlive()) continue;
			Vector3 p = u.transform.position;
			// The first living unit seeds both corners.
			if (!bounded) { min = max = p; bounded = true; }
			min = Vector3.Min(min, p);
			max = Vector3.Max(max, p);
		}
		min -= Vector3.one * inst.margin;
		max += Vector3.one * inst.margin;
	}
}
