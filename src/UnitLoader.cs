/*
 * Maps upgrade enum names of the form Prefix_Name to prefab paths Units/Prefix/Unit_Name_level and
 * loads their Unit components from Resources. For example, human_ShieldBearer at level 2 becomes
 * Units/human/Unit_ShieldBearer_2. A level below 1, or a name that does not split into exactly two
 * parts, gives null.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class UnitLoader : MonoBehaviour
{
	public static Unit[] GetAvailablePlayerUnits()
	{
		// Fixed buffer of 308 slots filled from the front; count tracks how many prefabs loaded.
		var units = new GameObject[308];
		var count = 0;
		var racePrefix = Player.GetCurrentRacePrefix();
		for (var i = eUpgrade.human_ShieldBearer; i < eUpgrade.num; i++)
		{
			if (i == eUpgrade.human_Hero1) continue;
			var param = Upgrades.GetParam((int)i);
			if (!param || !param.unit) continue;
			var level = param.GetVal();
			if (level < 1) continue;
			var upgradeName = i.ToString();
			var parts = upgradeName.Split('_');
			if (parts.Length != 2) continue;
			// Units of other races are kept only when marked premium.
			if (parts[0] != racePrefix && !param.premium)
			{
				continue;
			}
			units[count] = Resources.Load("Units/" + parts[0] + "/Unit_" + parts[1] + "_" + level) as GameObject;
			if (units[count])
			{
				count++;
			}
			else
			{
				Debug.LogError("Units/" + parts[0] + "/Unit_" + parts[1] + "_" + level + "   NOT FOUND!!!");
			}
		}
		if (count < 1) return null;
		var result = new Unit[count];
		// Counts down while copying each loaded prefab's Unit component, keeping the original
		// order.
		for (count--; count >= 0; count--) result[count] = (Unit)units[count].GetComponent(typeof(Unit));
		return result;
	}

	public static string GetPathByUpgrade(eUpgrade uID, int level)
	{
		if (level < 1) return null;
		var upgradeName = uID.ToString();
		var parts = upgradeName.Split('_');
		return parts.Length == 2 ? ("Units/" + parts[0] + "/Unit_" + parts[1] + "_" + level) : null;
	}

	public static Unit FindUnitByUpgrade(eUpgrade uID, int level)
	{
		var pathByUpgrade = GetPathByUpgrade(uID, level);
		if (string.IsNullOrEmpty(pathByUpgrade)) return null;
		var prefab = Resources.Load(pathByUpgrade) as GameObject;
		return prefab == null ? null : (Unit)prefab.GetComponent(typeof(Unit));
	}

	public virtual void Main() { }
}
