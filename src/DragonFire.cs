/*
 * Fire restarts the particle system, advanced half a second, and deactivates the object 5.2
 * seconds later.
 */
using System;
using UnityEngine;

[Serializable]
public class DragonFire : MonoBehaviour
{
	public virtual void Fire()
	{
		this.particleSystem.Clear();
		this.particleSystem.Simulate(0.5f);
		this.particleSystem.Play();
		StartCoroutine(SwitchOff());
	}

	public virtual System.Collections.IEnumerator SwitchOff()
	{
		yield return new WaitForSeconds(5.2f);
		this.gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
