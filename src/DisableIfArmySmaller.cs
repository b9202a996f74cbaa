/*
 * On enable, shows either the button or the info object, depending on whether the owned army
 * reaches amount units.
 */
using System;
using UnityEngine;

[Serializable]
public class DisableIfArmySmaller : MonoBehaviour
{
	public int amount;

	public GameObject button;

	public GameObject info;

	public DisableIfArmySmaller()
	{
		this.amount = 4;
	}

	public virtual void OnEnable()
	{
		bool disabled = IsDisabled();
		this.button.SetActive(!disabled);
		this.info.SetActive(disabled);
	}

	public virtual bool IsDisabled()
	{
		int unitCount = 0;
		// Adds unitsCount for each unit upgrade with a level above zero, from human_ShieldBearer
		// up to, but not including, enum value 97.
		for (eUpgrade upgrade = eUpgrade.human_ShieldBearer; (int)upgrade < 97; upgrade = (eUpgrade)((int)upgrade + 1)) {
			UParam param = Upgrades.GetParam((int)upgrade);
			if (param && param.unit && param.GetVal() > 0) unitCount += param.unitsCount;
		}
		return unitCount < this.amount;
	}

	public virtual void Main()
	{
	}
}
