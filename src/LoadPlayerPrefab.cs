/*
 * Spawns the Player prefab at the origin unless an object named Player exists, then removes
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class LoadPlayerPrefab : MonoBehaviour
{
	void Awake()
	{
		Player.Init();
		MUI_Fade.In(2);

		if (GameObject.Find("Player") == null)
			Instantiate(Resources.Load("_PLAYER/Player"), Vector3.zero, Quaternion.identity);

		Destroy(this);
	}
}
