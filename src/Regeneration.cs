using UnityEngine;

[System.Serializable]
public class Regeneration : MonoBehaviour
{
	public int hp = 10;

	public int Get()
	{
		return hp;
	}

	// sent by Unit.NewTurn
	public void NewTurnActivities()
	{
		GetComponent<Unit>().Heal(hp);
	}
}
