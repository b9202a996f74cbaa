/*
 * Toggles a window of scroll icons that is rebuilt on each opening from copies of a hidden
 * template. icons and ids are parallel lists, so entry i of one belongs to entry i of the other;
 * HideIconsExcpet relies on this.
 */
using UnityEngine;
using System.Collections.Generic;

// The scrolls and potions the player can cast in the mission: his stock plus the mission's change.
[System.Serializable]
public class UI_ScrollsWindow : MonoBehaviour
{
	public GameObject window;
	public ScrollIcon icon;
	public Vector3 step = new Vector3(1.5f, 0, 0);

	[System.NonSerialized]
	private static UI_ScrollsWindow inst;
	private List<GameObject> icons = new List<GameObject>();
	private List<eScroll> ids = new List<eScroll>();

	public void Awake()
	{
		inst = this;
		icon.gameObject.SetActive(false);
		window.SetActive(false);
	}

	// the scrolls button: opens or closes the window
	public void Click()
	{
		if (window.activeSelf) CloseNow();
		else
		{
			window.SetActive(true);
			UpdateButtons();
		}
	}

	public static void UpdateButtons()
	{
		if (!inst) return;
		UI_UnitsWindow.Clear(inst.icons);
		inst.ids.Clear();
		foreach (eScroll id in System.Enum.GetValues(typeof(eScroll)))
		{
			ScrollParam p = ScrollsParam.Get(id);
			// A scroll shows only when it has parameters, is available, and the player and mission
			// stocks sum to at least 1, so 2 plus 1 shows 3.
			int n = Player.GetScrolls().GetScrollAmount(id) + Mission.GetScrolls().GetScrollAmount(id);
			if (!p || !p.IsAvailable() || n < 1) continue;
			// The third icon has count 2, so it sits 3.0 right of the template by default.
			GameObject go = UI_UnitsWindow.Copy(inst.icon.gameObject, inst.step * inst.icons.Count);
			ScrollIcon si = go.GetComponent<ScrollIcon>();
			si.SetScroll(id);
			si.SetScrollNum(n);
			inst.icons.Add(go);
			inst.ids.Add(id);
		}
	}

	public static void CloseNow()
	{
		if (inst) inst.window.SetActive(false);
	}

	public static void HideIconsExcpet(eScroll id)
	{
		for (int i = 0; i < inst.icons.Count; i++) inst.icons[i].SetActive(inst.ids[i] == id);
	}

	public static void ShowIcons()
	{
		foreach (GameObject go in inst.icons) go.SetActive(true);
	}
}
