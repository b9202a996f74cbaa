/*
 * Holds one upgrade's settings and current level. The level is clamped to startVal..maxVal and the
 * unit count to 0..6. Setters raise Player's change counter unless the value comes from a save.
 * Prerequisites are looked up through Upgrades.GetParam using previous, which must reach
 * previousVal.
 */
using System;
using UnityEngine;

[Serializable]
public class UParam : MonoBehaviour
{
	public eUpgrade id;
	public int startVal;
	public int maxVal;
	[HideInInspector]
	public eUpgrade previous;
	public int previousVal;
	public bool unit;
	public int unitsCount;
	public bool premium;
	public string sku;
	public string skuPrice;
	private int currentVal;
	[NonSerialized]
	public static eUpgrade[] allTemplarsUpgrades = new eUpgrade[5]
	{
		eUpgrade.human_CatapultP,
		eUpgrade.human_PikemanP,
		eUpgrade.human_CalvaryP,
		eUpgrade.human_CrossbowP,
		eUpgrade.human_ShieldBearerP
	};

	public UParam()
	{
		maxVal = 5;
		previous = eUpgrade.none;
		previousVal = 1;
		unit = true;
		sku = string.Empty;
		skuPrice = "0.99$/1.99$";
	}

	public virtual void Awake()
	{
		// currentVal is private and unserialized, so each Awake starts it again at startVal.
		currentVal = startVal;
	}

	public virtual void UpdateName()
	{
		gameObject.name = string.Empty + id;
	}

	public virtual int GetUnitsCount()
	{
		return unitsCount;
	}

	public virtual void SetUnitsCount(int a)
	{
		SetUnitsCount(a, false);
	}

	public virtual void SetUnitsCount(int a, bool fromSave)
	{
		unitsCount = Mathf.Clamp(a, 0, 6);
		if (!fromSave)
		{
			Player.RaiseChangesCounter();
		}
	}

	public virtual int GetVal()
	{
		return currentVal;
	}

	public virtual void SetVal(int a)
	{
		SetVal(a, false);
	}

	public virtual void SetVal(int a, bool fromSave)
	{
		// With startVal 0 and maxVal 5, SetVal(9) stores 5 and SetVal(-2) stores 0.
		currentVal = Mathf.Clamp(a, startVal, maxVal);
		if (!fromSave)
		{
			Player.RaiseChangesCounter();
		}
	}

	public virtual void AddVal(int a)
	{
		currentVal = Mathf.Clamp(currentVal + a, startVal, maxVal);
		Player.RaiseChangesCounter();
	}

	public virtual bool CanUpgrade()
	{
		UParam param = Upgrades.GetParam((int)previous);
		// A null lookup counts as having no prerequisite, so only the maxVal limit applies.
		return (param == null) ? (currentVal < maxVal) : (currentVal < maxVal && param.GetVal() >= previousVal);
	}

	public virtual bool CanBuild()
	{
		UParam param = Upgrades.GetParam((int)previous);
		return (param == null) ? true : (param.GetVal() >= previousVal);
	}

	public virtual bool IsPreviousAvailable()
	{
		UParam param = Upgrades.GetParam((int)previous);
		return (param == null) ? true : (param.GetVal() >= previousVal);
	}

	public virtual void Reset()
	{
		currentVal = startVal;
		// Premium upgrades and the militia start with one unit after a reset; all others start
		// with none.
		if (premium || id == eUpgrade.human_Militia)
		{
			unitsCount = 1;
		}
		else
		{
			unitsCount = 0;
		}
		Player.RaiseChangesCounter();
	}

	public virtual int UpgradePriceGem()
	{
		// Integer division: levels 0-2 cost 1 gem and levels 3-5 cost 2.
		return 1 + currentVal / 3;
	}

	public virtual void Main()
	{
	}
}
