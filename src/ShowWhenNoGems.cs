/*
 * Each frame shows go while the player has fewer than one gem and hides it otherwise.
 */
using UnityEngine;

[System.Serializable]
public class ShowWhenNoGems : MonoBehaviour
{
	public GameObject go;

	public virtual void Update()
	{
		bool v = Player.GetGems() < 1;
		go.SetActive(v);
	}
}
