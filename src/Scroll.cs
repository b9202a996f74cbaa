/*
 * Holds one timed effect for a unit, made of an eScroll id and a count of remaining turns. NewTurn
 * counts the turns down and destroys the owning GameObject once fewer than one is left. The query
 * methods map the id to modifiers for move range, regeneration, damage and armour, and they return
 * 0 for ids they do not handle.
 */
using UnityEngine;

[System.Serializable]
public class Scroll : MonoBehaviour
{
	private eScroll id;
	private int turns;

	public Scroll()
	{
		// The duration stays at one turn until SetData replaces it.
		turns = 1;
	}

	public void SetData(eScroll i, int t)
	{
		id = i;
		turns = t;
	}

	public eScroll GetID()
	{
		return id;
	}

	public int GetIDInt()
	{
		return (int)id;
	}

	public int GetTurns()
	{
		return turns;
	}

	public void NewTurn()
	{
		turns--;
		// With turns at 1, a single NewTurn call reaches 0 and destroys the object.
		if(turns < 1)
			GameObject.Destroy(this.gameObject);
	}

	public bool IsFreeze()
	{
		return id == eScroll.freeze || id == eScroll.petrify;
	}

	public int AddMoveRange()
	{
		int ret = 0;
		if(id == eScroll.haste_3 || id == eScroll.haste_5 || id == eScroll.haste_x) ret = 3;
		// Freeze and petrify give -100, enough to cancel any normal move range, while the haste
		// ids add 3.
		if(id == eScroll.freeze || id == eScroll.petrify)	ret = -100;

		return ret;
	}

	public int RegenerateHealth()
	{
		int ret = 0;
		switch(id)
		{
		case eScroll.reg_5:	ret = 5;break;
		case eScroll.reg_10:ret = 10;break;
		case eScroll.reg_20:ret = 20;break;
		}
		return ret;
	}

	public int AddDamage(int d)
	{
		int ret = 0;
		switch(id)
		{
		// Negative results reduce damage, and the cast truncates toward zero: d = 15 gives
		// (int)(-7.5) = -7.
		case eScroll.poison_cloud:			ret = (int)(-d * 0.5f);	break;
		case eScroll.weakening_50:			ret = (int)(-d * 0.5f);	break;

		case eScroll.weaponDamage50:		ret = (int)(d * 0.5f);	break;
		case eScroll.weaponDamage75:		ret = (int)(d * 0.75f);	break;
		case eScroll.weaponDamage100:		ret = d;	break;

		case eScroll.poison_30:				ret = (int)(d * 0.3f);	break;
		case eScroll.poison_60:				ret = (int)(d * 0.6f);	break;
		case eScroll.poison_90:				ret = (int)(d * 0.9f);	break;
		}
		return ret;
	}

	public int AddArmor()
	{
		int ret = 0;
		switch(id)
		{
		case eScroll.shield_50:			ret = 50;	break;
		case eScroll.shield_75:			ret = 75;	break;
		case eScroll.shield_100:			ret = 100;	break;
		}
		return ret;
	}
}
