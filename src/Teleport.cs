/*
 * Lets the player press and release on a teleport to open the unit window. CreateUnit then spawns
 * the chosen unit there, records it and charges gold. A shared table of 16 slots holds each
 * teleported unit's upgrade id, with -1 for empty, and it drives the capacity, the per-type counts
 * and the save string.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

[System.Serializable]
public class Teleport : MonoBehaviour
{
	public bool selected;
	[NonSerialized]public static Teleport currentTeleport;
	[NonSerialized]public static int[] teleportedUnits;
	
	public virtual void Awake()
	{
		// Every teleport's Awake clears the whole shared table, not just the first one.
		if (teleportedUnits == null) teleportedUnits = new int[16];
		int i = 0;
		int len = teleportedUnits.Length;
		while (i < len)
		{
		teleportedUnits[i] = -1;
		i++;
		}
	}
	
	public virtual IEnumerator Start()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		// After six frames, the teleport's own map cell is marked noMove.
		Vector3 mPos = Map.World2Cube(transform.position);
		Map.Set(mPos, eMapObject.noMove);
	}
	
	public virtual void Update()
	{
		// The window opens only if capacity remains, this teleport was pressed, and the release
		// lands on it. Every release clears the selection, and a press on another object
		// deselects.
		if (MUI_Input.bUp)
		{
		if (CanTeleport())
		if (selected)
		if (MUI_Input.hitObjectUp == gameObject)
		{
		currentTeleport = this;
		UI_Teleport.Show();
		}
		selected = false;
		}
		else if (MUI_Input.hitObject)
		if (!selected && MUI_Input.hitObject == gameObject) selected = true; else
		if (selected && MUI_Input.hitObject != gameObject) selected = false;
	}
	
	public static void CreateUnit(Unit unit)
	{
		if (!currentTeleport) return;
		if (!unit) return;
		GameObject go = (GameObject) UnityEngine.Object.Instantiate(unit.gameObject, currentTeleport.transform.position, Quaternion.identity);
		if ((Team)go.GetComponent(typeof(Team))) ((Team)go.GetComponent(typeof(Team))).team = ((Team)go.GetComponent(typeof(Team))).team + 1;
		{
		int len = teleportedUnits.Length;
		// The id goes into the first empty slot. With all 16 slots full, the unit still spawns and
		// is charged but is not recorded.
		for (int i = 0; i < len; i++)
		{
		int val = teleportedUnits[i];
		if (val < 0)
		{
		teleportedUnits[i] = (int)unit.upgrade;
		break;
		}
		}
		}
		int teleportCost = unit.teleportCost;
		// The cheapTeleport upgrade halves the cost with integer division, so 15 becomes 7.
		if (Upgrades.GetParam((int)eUpgrade.cheapTeleport).GetVal() > 0) teleportCost /= 2;
		Mission.AddGold(-teleportCost);
		SoundManager.Play(eSoundFX.spell_spawn, currentTeleport.gameObject);
	}
	
	public static int GetTeleportedUnitsCount(int upgrade)
	{
		int result;
		if (teleportedUnits == null)
		{
			result = 0;
		}
		else
		{
			result = 0;
			{
				int length = teleportedUnits.Length;
				for (int i = 0; i < length; i++)
				{
					int id = teleportedUnits[i];
					if (id == upgrade)
					{
						result++;
					}
				}
			}
		}
		return result;
	}

	public static int GetCapacity()
	{
		int t = 0;
		UParam u = Upgrades.GetParam((int)eUpgrade.resetTeleport);
		// The resetTeleport upgrade adds one slot every 5 turns, so turn 12 adds 2.
		if (u && u.GetVal() > 0) t = Mission.turn / 5;
		if (Skirmish.skirmish)
		{
			// In a skirmish, capacity is 7 plus t minus slots used, capped at 7. For example, t 2
			// with 8 used gives 1.
			return Mathf.Min(7, 7 + t - GetAllTeleportedUnitsCount());
		}
		UParam u2 = Upgrades.GetParam((int)eUpgrade.human_ArmySize);
		UParam u3 = Upgrades.GetParam((int)eUpgrade.extraTeleportSlot);
		// In the campaign, capacity is the army size and extra slot values plus t, minus slots
		// used, capped at 7, and 0 when either parameter is missing. It can go negative, and
		// CanTeleport only tests for a value above 0.
		return u2 && u3 ? Mathf.Min(7, t + u2.GetVal() + u3.GetVal() - GetAllTeleportedUnitsCount()) : 0;
	}
	
	public static bool CanTeleport()
	{
		return GetCapacity() > 0;
	}
	
	public static int GetAllTeleportedUnitsCount()
	{
		int result;
		if (teleportedUnits == null)
		{
			result = 0;
		}
		else
		{
			result = 0;
			{
				int length = teleportedUnits.Length;
				for (int i = 0; i < length; i++)
				{
					int id = teleportedUnits[i];
					if (id > -1)
					{
						result++;
					}
				}
			}
		}
		return result;
	}
	
	public static string GetSaveString()
	{
		// The format is count@id@id@, for example units with ids 3 and 5 give "2@3@5@".
		string s = string.Empty + GetAllTeleportedUnitsCount() + "@";
		if (teleportedUnits != null)
		{
			for (int i = 0; i < 16; i++)
			{
				if (teleportedUnits[i] > -1) s = s + teleportedUnits[i] + "@";
			}
		}
		return s;
	}

	public static void LoadFromString(string str)
	{
		if (teleportedUnits == null) teleportedUnits = new int[16];
		int i = 0;
		int len = teleportedUnits.Length;
		while (i < len)
		{
		teleportedUnits[i] = -1;
		i++;
		}
		string[] ar = str.Split('@');
		// The table is cleared, then the first cnt slots are filled from the fields after the
		// count, so saved gaps close up.
		int cnt = int.Parse(ar[0]);
		if (cnt == 0) return;
		for (int j = 0; j < cnt; j++)
		{
			teleportedUnits[j] = int.Parse(ar[j + 1]);
		}
	}
}
