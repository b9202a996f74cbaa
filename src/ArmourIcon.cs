/*
 * On enable, spawns one icon copy for every 10 armour points of the map cell under this object,
 * spread sideways around the prefab and parented here. On disable, destroys those copies.
 */
using System;
using UnityEngine;

[Serializable]
public class ArmourIcon : MonoBehaviour
{
	public GameObject prefab;

	public GameObject[] gameobjects;

	public virtual void OnEnable()
	{
		// Integer division: armour 35 gives 3 icons.
		int iconCount = Map.GetArmor(Map.World2Cube(transform.position)) / 10;
		prefab.SetActive(true);
		gameobjects = new GameObject[iconCount];
		for (int i = 0; i < iconCount; i++) {
			// Copies sit 0.8 apart, starting at -iconCount/2; with 3 icons they land at -0.8, 0
			// and 0.8.
			gameobjects[i] = (GameObject)UnityEngine.Object.Instantiate(prefab, prefab.transform.position + Vector3.right * 0.8f * (i - iconCount / 2), prefab.transform.rotation);
			gameobjects[i].transform.parent = transform;
		}
		// The template is active only while it is cloned, so the copies start active and the
		// template stays hidden.
		prefab.SetActive(false);
	}

	public virtual void OnDisable()
	{
		if (gameobjects == null) return;
		foreach (GameObject go in gameobjects) {
			if (go) UnityEngine.Object.Destroy(go);
		}
		gameobjects = null;
	}

	public virtual void Main()
	{
	}
}
