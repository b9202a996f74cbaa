/*
 * Pans and zooms the map through its local position and scale, moving an optional companion
 * transform along with it. Drag input shifts the position; zoom input changes the zoom factor
 * within min and max. The pan limits grow with the zoom, so a larger zoom allows more travel.
 */
using UnityEngine;

[System.Serializable]
public class ZoomMap : MonoBehaviour {

	public float min = 0.8f;
	public float max = 1.9f;
	public float speed = 1;
	public Transform zoomWithMe;
	public Vector2 size = new Vector2(7,7);

	private float zoom = 1;
	private Vector3 pos;

	[System.NonSerialized]
	private static ZoomMap instance;

  public void Awake() {
    instance = this;
  }

	public void Update() {
		if (MUI_Input.zoom) {
			Vector3 lp = new Vector3(0,0,0);
			if (zoomWithMe) lp = zoomWithMe.localPosition - transform.localPosition;
			// The scale is divided by the old zoom, Clamp updates zoom, and the scale is
			// multiplied by the new zoom, so the scale tracks zoom without building up.
			transform.localScale *= 1f/zoom;
			
			if (zoomWithMe) zoomWithMe.localScale *= 1f/zoom;

			pos = transform.localPosition;
			Clamp();
			transform.localPosition = pos;
			if (zoomWithMe) zoomWithMe.localPosition = transform.localPosition+lp;
			
			transform.localScale *= zoom;
			if (zoomWithMe) zoomWithMe.localScale *= zoom;
		}
		if (MUI_Input.drag) {
      Vector3 lp = new Vector3(0,0,0);
			if (zoomWithMe) lp = zoomWithMe.localPosition - transform.localPosition;
			pos = transform.localPosition;
			// The drag is scaled by 10 over the screen height, so the same swipe moves the map by
			// the same amount on any resolution.
			pos += (Vector3)(MUI_Input.vDrag * 10 / MUI_Screen.height);
			Clamp();
			transform.localPosition = pos;
			if (zoomWithMe) zoomWithMe.localPosition = transform.localPosition+lp;
		}
	}
	
	/// <summary>
	/// Centres the view on pos by setting the negated x and y, leaving z as it was.
	/// </summary>
	public static void LookAt(Vector3 pos) {
	  instance.transform.localPosition = new Vector3(-pos.x, instance.transform.localPosition.y, instance.transform.localPosition.z);
	  instance.transform.localPosition = new Vector3(instance.transform.localPosition.x, -pos.y, instance.transform.localPosition.z);
	  if (instance.zoomWithMe) {
      instance.zoomWithMe.localPosition = new Vector3(-pos.x, instance.zoomWithMe.localPosition.y, instance.zoomWithMe.localPosition.z);
      instance.zoomWithMe.localPosition = new Vector3(instance.zoomWithMe.localPosition.x, -pos.y, instance.zoomWithMe.localPosition.z);
	  }
	}
	
	private void Clamp() {
		// With zoom 1, speed 1 and zoomVal 0.5, zoom becomes 1.5, and at size 7 the position is
		// limited to ±5.25.
		zoom = Mathf.Clamp(zoom+ speed *MUI_Input.zoomVal, min, max);
		float z = zoom/2;
		pos.x	= Mathf.Clamp(pos.x, -size.x*z, size.x*z);
		pos.y	= Mathf.Clamp(pos.y, -size.y*z, size.y*z);
	}

}
