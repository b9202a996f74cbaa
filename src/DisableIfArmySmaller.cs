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
		bool flag = IsDisabled();
		this.button.SetActive(!flag);
		this.info.SetActive(flag);
	}

	public virtual bool IsDisabled()
	{
		int num = 0;
		for (eUpgrade eUpgrade = eUpgrade.human_ShieldBearer; (int)eUpgrade < 97; eUpgrade = (eUpgrade)((int)eUpgrade + 1)) {
			UParam param = Upgrades.GetParam((int)eUpgrade);
			if ((bool)param && param.unit && param.GetVal() > 0) num += param.unitsCount;
		}
		return num < this.amount;
	}

	public virtual void Main()
	{
	}
}
