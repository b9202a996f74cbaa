/*
 * Fills a popup with a message and the player's nation icon, then resizes its background to fit
 * the text height and places the icon near the top.
 */
using System;
using UnityEngine;

[Serializable]
public class ActionWindow : MonoBehaviour
{
	public TextMesh text;

	public Transform bkg;

	public Transform icon;

	public Material[] icons;

	public virtual System.Collections.IEnumerator Init(string t)
	{
		// Waits one frame before setting up; the text is then line-broken by the BreakNow receiver
		// before its bounds are measured.
		yield return null;
		icon.renderer.material = icons[(int)WorldManager.GetOurNation()];
		text.text = t;
		text.gameObject.SendMessage("BreakNow");
		Vector3 size = text.renderer.bounds.size / MUI_data.scale;
		// Example: text 5 units high gives height 7, background centred at y 3.5 and icon at y
		// 5.7.
		float height = size.y + 2f;
		Vector3 scale = bkg.transform.localScale;
		scale.y = height;
		bkg.transform.localScale = scale;
		Vector3 bkgPos = bkg.transform.localPosition;
		bkgPos.y = height / 2f;
		bkg.transform.localPosition = bkgPos;
		bkg.gameObject.SendMessage("Calculate");
		Vector3 iconPos = icon.localPosition;
		iconPos.y = height - 1.3f;
		icon.localPosition = iconPos;
	}

	public virtual void Main()
	{
	}
}
