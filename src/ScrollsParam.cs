/*
 * Gives access to every ScrollParam through a shared instance made on first use. Init creates it
 * from the "_PARAMETERS/ScrollsParam" resource, keeps it across scene loads and collects the
 * ScrollParam components of its direct children. Get searches them in order and returns the first
 * with the given id, or null.
 */
using UnityEngine;

[System.Serializable]
public class ScrollsParam : MonoBehaviour
{
	ScrollParam[] s;
	
	// static
	[System.NonSerialized]
	static ScrollsParam instance = null;
	[System.NonSerialized]
	static bool destroyed = false;
	
	public static ScrollParam Get (eScroll id)
	{
		// Get creates the shared instance if needed, so callers need no setup first.
		if (!instance) Init();
		foreach (ScrollParam i in instance.s) {
			if (i.id == id) {
				return i;
			}
		}
		return null;
	}
	
	public virtual void OnDestroy ()
	{
	}
	
	public static bool IsDestroyed ()
	{
		return destroyed;
	}
	
	public static void Init ()
	{
		if (instance)
			return;
		// Once destroyed is set, Init refuses to make a new instance and only logs an error.
		if (IsDestroyed ()) {
			Debug.LogError ("ScrollsParam.Init called after destroyed");
			return;
		}
		
		GameObject go = (GameObject)Instantiate (Resources.Load ("_PARAMETERS/ScrollsParam") as GameObject); // if not exist then create it
		DontDestroyOnLoad(go);
		instance = (ScrollsParam)go.GetComponent (typeof (ScrollsParam));
		instance.InitLocal ();
	}
	
	void InitLocal ()
	{
		// Two passes: the first counts children that have a ScrollParam so the array is exact, the
		// second fills it; other children are skipped.
		int count = 0;
		foreach (Transform child in transform) {
			if (child.GetComponent (typeof(ScrollParam)))
				count++;
		}
		if (count == 0)
			Debug.LogError ("Missing ScrollParam children in ScrollsParam object");

		s = new ScrollParam[count];
		count = 0;
		foreach (Transform child in transform) {
			ScrollParam cS = (ScrollParam)child.GetComponent (typeof(ScrollParam));
			if (cS) {
				s [count] = cS;
				count++;
			}
		}
	}
}
