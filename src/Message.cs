/*
 * Shows one translated text, with an optional background, through the instance that woke last.
 * Show can set a time at which Update hides it; a time of 0 keeps the text until Hide is called.
 */
using UnityEngine;

[System.Serializable]
public class Message : MonoBehaviour
{
	public TextMesh text;
	public GameObject bkg;

	[System.NonSerialized]
	private static Message inst;
	private float hideTime;

	public virtual void Awake()
	{
		inst = this;
		if (!text) text = (TextMesh)GetComponentInChildren(typeof(TextMesh));
		HideNow();
	}

	public virtual void HideNow()
	{
		hideTime = 0;
		text.gameObject.SetActive(false);
		if (bkg) bkg.SetActive(false);
	}

	public static void Hide()
	{
		if (!inst) return;
		inst.HideNow();
	}

	// t: a text key or a text; seconds > 0 hides it after that time
	public static void Show(string t, float seconds = 0)
	{
		if (!inst) return;
		inst.text.text = Trl.Get(t);
		inst.text.gameObject.SetActive(true);
		if (inst.bkg) inst.bkg.SetActive(true);
		// Show("x", 3) at time 10 is hidden from time 13 on.
		inst.hideTime = seconds > 0 ? Time.time + seconds : 0;
	}

	public static bool IsVisible()
	{
		return inst && inst.text.gameObject.activeSelf;
	}

	public virtual void Update()
	{
		if (hideTime > 0 && Time.time >= hideTime) HideNow();
	}
}
