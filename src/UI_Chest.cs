/*
 * Shows a popup listing up to three chest rewards, the first scroll, the second scroll and gold,
 * each in its own icon and text slot. Static IsVisible and Open go through the instance set in
 * Awake, so Awake must run first. Opening hides hideUI, and Close restores it.
 */
using System;
using UnityEngine;


[Serializable]
public class UI_Chest : MonoBehaviour
{
	public GameObject hideUI;
	public GameObject window;
	public TextMesh[] text;
	public Renderer[] icon;
	public Material goldMaterial;

	[NonSerialized]
	private static UI_Chest instance;

	public virtual void Awake()
	{
		instance = this;

		window.SetActive(false);
	}

	public static bool IsVisible()
	{
		return instance.window.activeSelf;
	}

	public static void Open(Chest chest, int gold)
	{
		instance.OpenPriv(chest, gold);
	}

	private void OpenPriv(Chest chest, int gold)
	{
		hideUI.SetActive(false);
		window.SetActive(true);

		// Clears all slots so that entries from an earlier opening don't linger.
		icon[0].gameObject.SetActive(false);
		icon[1].gameObject.SetActive(false);
		icon[2].gameObject.SetActive(false);

		// k counts the rewards; a reward counts only if its type is not none and its amount is
		// positive, the same test used when filling slots below.
		int k = 0;

		if (chest.scroll != eScroll.none && chest.scrollCount > 0)
		{
			k++;
		}

		if (chest.scroll2 != eScroll.none && chest.scroll2Count > 0)
		{
			k++;
		}

		if (gold > 0)
		{
			k++;
		}

		int j = 0;

		// With exactly two rewards, filling starts at slot 1. For example, scroll plus gold puts
		// the scroll in slot 1 and the gold in slot 2; with one or three rewards, filling starts
		// at slot 0.
		if ( k == 2 )
		{
			j = 1;
		}

		if (chest.scroll != eScroll.none && chest.scrollCount > 0)
		{
			icon[j].gameObject.SetActive(true);
			icon[j].material = ScrollsParam.Get(chest.scroll).icon;
			this.text[j].text = string.Empty + chest.scrollCount + "x";
			j++;
		}

		if (chest.scroll2 != eScroll.none && chest.scroll2Count > 0)
		{
			icon[j].gameObject.SetActive(true);
			icon[j].material = ScrollsParam.Get(chest.scroll2).icon;
			text[j].text = string.Empty + chest.scroll2Count + "x";
			j++;
		}

		if (gold > 0)
		{
			icon[j].gameObject.SetActive(true);
			icon[j].material = goldMaterial;
			text[j].text = string.Empty + gold;
			j++;
		}
	}

	public virtual void Close()
	{
		window.SetActive(false);
		hideUI.SetActive(true);
	}

	public virtual void Main()
	{
	}
}
