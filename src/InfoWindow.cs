/*
 * Single text box with a background fitted to its text, driven through static Show and Hide that
 * act on the most recent instance to run Awake; before any Awake they do nothing.
 */
using UnityEngine;

[System.Serializable]
public class InfoWindow : MonoBehaviour
{
	public TextMesh text;
	public GameObject bkg;
	
	[System.NonSerialized]
	private static InfoWindow inst;
	private bool updateBkg;
	
	public virtual void Awake()
	{
		inst = this;
		// The box's own renderer is hidden; only the text and background are shown.
		if (renderer) renderer.enabled = false;
		
		Hide();
	}
	
	public virtual void HideNow()
	{
		bkg.SetActive(false);
		text.gameObject.SetActive(false);
	}
	
	public static void Hide()
	{
		if (!inst) return;
		
		inst.HideNow();
	}
	
	public static void Show(string t)
	{
		if (!inst) return;
		
		inst.text.gameObject.SetActive(true);
		inst.bkg.SetActive(true);
		
		inst.text.text = t;
		inst.UpdateBkg();
		inst.updateBkg = true;
	}
	
	public static void Show()
	{
		if (!inst) return;
		
		inst.text.gameObject.SetActive(true);
		inst.bkg.SetActive(true);
		
		inst.UpdateBkg();
		inst.updateBkg = true;
	}
	
	public virtual void UpdateBkg()
	{
		// Skipped while the background is inactive.
		if (!inst.bkg.activeInHierarchy) return;
		
		updateBkg = false;
		
		// Bounds are divided by MUI_data.scale to get local units, then padded by 0.8 by 0.4.
		Vector3 bounds = inst.text.renderer.bounds.size / MUI_data.scale;
		Vector3 size = bounds + new Vector3(0.8f, 0.4f, 0);
		
		inst.bkg.transform.localScale = new Vector3(size.x, size.y, 1);
		// Centre placement puts the left edge at -0.4 and the top edge at +0.2, so the box hangs
		// down and right from the text origin.
		inst.bkg.transform.localPosition = new Vector3(size.x/2-0.4f, -size.y/2+0.2f, 1);
		
		inst.bkg.SendMessage("Calculate");
	}
	
	public virtual void LateUpdate()
	{
	}
}
