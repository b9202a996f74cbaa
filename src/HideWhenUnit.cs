/*
 * After a 3 second delay, checks every 2.5 seconds and hides this renderer while a living unit
 * stands on its map cell, showing it otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class HideWhenUnit : MonoBehaviour
{
	public virtual void Start()
	{
		StartCoroutine(Idle());
	}

	public virtual System.Collections.IEnumerator Idle()
	{
		yield return new WaitForSeconds(3f);
		while (true) {
			yield return new WaitForSeconds(2.5f);
			Unit u = UnitManager.GetUnitAt(Map.World2Cube(this.transform.position));
			if (u && u.IsAlive()) this.renderer.enabled = false;
			else this.renderer.enabled = true;
		}
	}

	public virtual void Main()
	{
	}
}
