/*
 * Holds one scroll's settings as a component; IsAvailable passes when the scroll fits all races or
 * the player's current one, and Name and Descr look up translated texts keyed by the numeric id.
 */
using UnityEngine;

[System.Serializable]
public class ScrollParam : MonoBehaviour
{
    public eScroll id;
    public eRace race = eRace.all;
    public eCastPlace castOn;
    public Material icon;
    public GameObject prefab;
    public int damage;
    public int range;
    public int turns = 3;
    public int cost_gold = 100;
    public GameObject castHex;
    public GameObject castEffect;
    public eSoundFX castSound;
	
	public virtual bool IsAvailable ()
	{
		return race == eRace.all || (int)race == Player.currentRace;
	}
	
	public virtual string Name ()
	{
		return Trl.Get ("tScroll_" + (int)id);
	}
	public virtual string Descr ()
	{
		// The description text is filled with the damage and turn count.
		return Trl.GetFormat ("tScrollD_" + (int)id, damage+"", turns+"");
	}
}
