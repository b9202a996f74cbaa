using UnityEngine;

// The root of the in-game UI (buttons of the base or the mission); other windows hide it and show it again by SetActive.
[System.Serializable]
public class UI_Ingame : MonoBehaviour
{
	[System.NonSerialized]
	private static UI_Ingame inst;

	public virtual void Awake()
	{
		inst = this;
	}

	public static void Hide()
	{
		if (inst) inst.gameObject.SetActive(false);
	}

	public static bool IsVisible()
	{
		return inst && inst.gameObject.activeInHierarchy;
	}
}
