/*
 * Once a second, tints a build button green when its upgrade can be bought and grey when it
 * cannot. Destroys the button once the upgrade level is above zero, and with no upgrade set the
 * component removes itself.
 */
using System;
using UnityEngine;

[Serializable]
public class ConstructHouseButton : MonoBehaviour
{
	public eUpgrade upgrade;

	private UParam par;

	private float time;

	public virtual void Awake()
	{
		if (this.upgrade == eUpgrade.none) UnityEngine.Object.Destroy(this);
	}

	public virtual void Update()
	{
		if (this.time > Time.time) return;
		this.time = Time.time + 1f;
		if (!this.par) this.par = Upgrades.GetParam((int)this.upgrade);
		if (this.par) {
			if (this.par.GetVal() > 0) UnityEngine.Object.Destroy(this.gameObject);
			else if (this.par.CanUpgrade()) this.renderer.material.SetColor("_TintColor", new Color(0f, 1f, 0.1f, 0.5f));
			else this.renderer.material.SetColor("_TintColor", new Color(0.7f, 0.7f, 0.7f, 0.5f));
		}
	}

	public virtual void Main()
	{
	}
}
