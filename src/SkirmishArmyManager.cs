using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;
using System;
using UnityScript.Lang;

[System.Serializable]
public class SkirmishArmyManager : MonoBehaviour
{
	[NonSerialized]public static SkirmishArmyManager instance;
	
	public static SkirmishArmy GetArmy(eRace race, int difficulty)
	{
		if (!instance)
		{
		GameObject go = UnityEngine.Resources.Load("_PARAMETERS/SkirmishArmyManager") as GameObject;
		UnityEngine.Object.DontDestroyOnLoad(go);
		instance = (SkirmishArmyManager)go.GetComponent(typeof(SkirmishArmyManager));
		}
		return instance.GetArmyInternal(race, difficulty);
	}

	private SkirmishArmy GetArmyInternal(eRace race, int difficulty)
	{
		SkirmishArmy[] ar = new SkirmishArmy[32];
		int cnt = 0;
		IEnumerator tempEnum1 = UnityRuntimeServices.GetEnumerator(transform);
		IEnumerator e = tempEnum1;
		while (e.MoveNext())
		{
			object o = e.Current;
			if (!(o is Transform)) o = RuntimeServices.Coerce(o, typeof(Transform));
			Transform tr = (Transform)o;
			SkirmishArmy sa = (SkirmishArmy)tr.gameObject.GetComponent(typeof(SkirmishArmy));
			UnityRuntimeServices.Update(e, tr);
			if (!sa) continue;
			if (sa.race == race && (int)sa.difficulty == difficulty)
			{
				ar[cnt++] = sa;
			}
			if (cnt > 31) break;
		}
		if (cnt < 1) return GetArmy(eRace.human, 0);
		return ar[UnityEngine.Random.Range(0, cnt)];
	}
}
