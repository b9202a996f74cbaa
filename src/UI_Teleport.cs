/*
 * Opens a window of unit slots rebuilt from copies of a hidden template, one per available player
 * unit type. Show and Hide use the static instance directly, so they need one that has woken.
 */
using UnityEngine;
using System.Collections.Generic;

// The units of the player's army that can come through the current teleport.
[System.Serializable]
public class UI_Teleport : MonoBehaviour
{
	public GameObject window;
	public UI_UnitSlot slot;
	public Vector3 step = new Vector3(0, -2, 0);

	[System.NonSerialized]
	private static UI_Teleport inst;
	private List<GameObject> slots = new List<GameObject>();

	public void Awake()
	{
		inst = this;
		slot.gameObject.SetActive(false);
		window.SetActive(false);
	}

	public static void Show()
	{
		inst.window.SetActive(true);
		UI_UnitsWindow.Clear(inst.slots);
		Unit[] units = UnitLoader.GetAvailablePlayerUnits();
		if (units == null) return;
		foreach (Unit u in units)
		{
			// Capacity 4, 6 owned and 3 teleported give min(4, 6 - 3) = 3.
			int count = Mathf.Min(Teleport.GetCapacity(), Player.GetUnitsCount(u.upgrade) - Teleport.GetTeleportedUnitsCount((int)u.upgrade));
			GameObject go = UI_UnitsWindow.Copy(inst.slot.gameObject, inst.step * inst.slots.Count);
			inst.slots.Add(go);
			go.GetComponent<UI_UnitSlot>().Setup(u, count);
		}
	}

	public static void Hide()
	{
		inst.window.SetActive(false);
	}

	// the window's close and confirm buttons
	public void Close()
	{
		Hide();
	}
}
