using UnityEngine;

[System.Serializable]
public class Regeneration : MonoBehaviour
{
	public int hp = 10;

	// hp for each level of the hero regeneration upgrade the player bought
	public int Get()
	{
		return hp * Player.GetUpgrade(eUpgrade.human_Hero1Regeneration);
	}

	// sent by Unit.NewTurn
	public void NewTurnActivities()
	{
		GetComponent<Unit>().Heal(Get());
	}
}
