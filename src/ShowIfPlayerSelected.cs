/*
 * Each frame shows the target only while a fight unit is selected, belongs to the player, and the
 * arrows are hidden.
 */
using UnityEngine;

[System.Serializable]
public class ShowIfPlayerSelected : MonoBehaviour
{
	public GameObject target;

	public virtual void Update()
	{
		target.SetActive(FightManager.selected && FightManager.selected.party == eParty.player && !FightManager.arrowsVisible);
	}
}
