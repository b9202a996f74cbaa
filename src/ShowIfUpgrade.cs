/*
 * Once per second, shows this object's children only when the upgrade's value is above zero and
 * its units count reaches unitsCount. With no upgrade set, the component removes itself; otherwise
 * the children start hidden.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

[System.Serializable]
public class ShowIfUpgrade : MonoBehaviour
{
	public eUpgrade upgrade;
	public int unitsCount;
	private UParam par;
	private float time;
	
	public virtual void Awake()
	{
		if (upgrade == eUpgrade.none) UnityEngine.Object.Destroy(this); else Show(false);
	}
	
	public virtual void Update()
	{
		if (time > Time.time) return;
		time = Time.time + 1f;
		if (!par) par = Upgrades.GetParam((int)upgrade);
		if (par)
		{
			Show(par.GetVal() > 0 && par.GetUnitsCount() >= unitsCount);
		}
	}
	
	public virtual void Show(bool v)
	{
		foreach (Transform tr in transform)
		{
			tr.gameObject.SetActive(v);
		}
	}
}
