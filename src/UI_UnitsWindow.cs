/*
 * Rebuilds the player's unit icons from UnitManager's units, skipping simple ones. Copy and Clear
 * also serve the scrolls and teleport windows for their own lists.
 */
using UnityEngine;
using System.Collections.Generic;

// The player's unit icons: copies of the icon template, one step apart.
[System.Serializable]
public class UI_UnitsWindow : MonoBehaviour
{
	public UnitIcon icon;
	public Vector3 step = new Vector3(0, -1.5f, 0);

	[System.NonSerialized]
	private static UI_UnitsWindow inst;
	private List<GameObject> icons = new List<GameObject>();

	public void Awake()
	{
		inst = this;
		icon.gameObject.SetActive(false);
	}

	public static void UpdateButtons()
	{
		if (!inst) return;
		Clear(inst.icons);
		Unit[] units = UnitManager.GetUnits(eParty.player);
		if (units == null) return;
		foreach (Unit u in units)
			if (!u.simple)
			{
				GameObject go = Copy(inst.icon.gameObject, inst.step * inst.icons.Count);
				inst.icons.Add(go);
				go.GetComponent<UnitIcon>().SetUnit(u);
			}
	}

	// a copy of an (inactive) template placed beside it
	public static GameObject Copy(GameObject template, Vector3 offset)
	{
		GameObject go = (GameObject)Instantiate(template, template.transform.position + offset, template.transform.rotation);
		// The copy takes the template's parent and is activated, since the template stays
		// inactive.
		go.transform.parent = template.transform.parent;
		go.SetActive(true);
		return go;
	}

	public static void Clear(List<GameObject> list)
	{
		// Entries already destroyed are skipped, and the list is emptied either way.
		foreach (GameObject go in list) if (go) Destroy(go);
		list.Clear();
	}
}
