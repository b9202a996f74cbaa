/*
 * Other scripts read the static fields after this Update each frame. hitObject is set on press,
 * hitObjectUp and bUp on release, drag and vDrag while the button is held, and zoom from the
 * wheel. Presses that start on the UI are kept out of hitObject and hitObjectUp and only send
 * Click.
 */
using UnityEngine;

// Reads the mouse each frame before the other scripts: what was pressed, released and dragged.
// Rays go first through the UI camera (MUI layer), then through the game camera (Camera.main) with the layers added by AddLayer.
[System.Serializable]
[DefaultExecutionOrder(-100)]
public class MUI_Input : MonoBehaviour
{
	public Camera uiCamera;
	/// <summary>
	/// In pixels, measured from the press point.
	/// </summary>
	public float dragThreshold = 10f;

	[System.NonSerialized] public static GameObject hitObject;
	[System.NonSerialized] public static GameObject hitObjectUp;
	[System.NonSerialized] public static bool bUp;
	[System.NonSerialized] public static Vector3 hitPoint;
	[System.NonSerialized] public static bool drag;
	[System.NonSerialized] public static Vector2 vDrag;
	[System.NonSerialized] public static bool zoom;
	[System.NonSerialized] public static float zoomVal;
	[System.NonSerialized] public static KeyCode backKeyCode = KeyCode.Escape;

	[System.NonSerialized] static MUI_Input inst;
	[System.NonSerialized] static int additionalMask;

	private bool pressed;
	private Vector2 downPos;
	private Vector2 lastPos;
	/// <summary>
	/// The UI object the current press began on, or null.
	/// </summary>
	[System.NonSerialized] public static GameObject downUI;

	public void Awake()
	{
		inst = this;
		if (!uiCamera) uiCamera = GetComponent<Camera>();
	}

	public void OnDisable()
	{
		hitObject = hitObjectUp = null;
		bUp = drag = zoom = pressed = false;
	}

	public void Update()
	{
		// Reset every frame, so these hold only on the frame their event happens.
		hitObject = null;
		hitObjectUp = null;
		bUp = false;
		vDrag = Vector2.zero;
		// drag stays set through the release frame.
		if (!pressed) drag = false;

		zoomVal = Input.GetAxis("Mouse ScrollWheel");
		zoom = zoomVal != 0;

		Vector2 m = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressed = true;
			downPos = lastPos = m;
			hitObject = Raycast(m);
			downUI = IsUI(hitObject) ? hitObject : null;
			if (downUI) hitObject = null;
		}
		else if (pressed)
		{
			// A press at (100,100) with the mouse at (106,108) is 10 away, which is not over the
			// threshold. At (107,108), about 10.6 away, dragging starts.
			if (!drag && (m - downPos).magnitude > dragThreshold) drag = true;
			if (drag) vDrag = m - lastPos;
			lastPos = m;
		}
		// Can happen on the same frame as the press.
		if (pressed && !Input.GetMouseButton(0))
		{
			pressed = false;
			bUp = true;
			hitObjectUp = Raycast(m);
			// a button of the UI (MUI layer) pressed and released without a drag gets "Click"; the UI keeps its presses from the game
			if (!drag && downUI && downUI == hitObjectUp) downUI.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			if (IsUI(hitObjectUp)) hitObjectUp = null;
			downUI = null;
		}
	}

	static bool IsUI(GameObject go)
	{
		return go && go.layer == LayerMask.NameToLayer("MUI");
	}

	GameObject Raycast(Vector2 m)
	{
		RaycastHit hit;
		if (uiCamera && Physics.Raycast(uiCamera.ScreenPointToRay(m), out hit, 1000f, GetMUIlayerMask()))
		{
			hitPoint = hit.point;
			return hit.collider.gameObject;
		}
		Camera cam = Camera.main;
		// The game world is only tried once some layer has been added with AddLayer.
		if (cam && additionalMask != 0 && Physics.Raycast(cam.ScreenPointToRay(m), out hit, 10000f, additionalMask))
		{
			hitPoint = hit.point;
			return hit.collider.gameObject;
		}
		return null;
	}

	public static Camera GetCamera()
	{
		return inst ? inst.uiCamera : null;
	}

	public static int GetMUIlayerMask()
	{
		return LayerMask.GetMask("MUI");
	}

	public static int GetAdditionalMUIlayerMask()
	{
		return additionalMask;
	}

	public static void AddLayer(string layerName)
	{
		additionalMask |= 1 << LayerMask.NameToLayer(layerName);
	}

	public static void RemoveLayer(string layerName)
	{
		additionalMask &= ~(1 << LayerMask.NameToLayer(layerName));
	}
}
