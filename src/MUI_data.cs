/*
 * Keeps UI settings in PlayerPrefs under "MUI_" plus the enum member's name, so renaming a member
 * drops its saved value. Checks default to on except is_Draggable and simpleMode, and sliders
 * default to 1.
 */
using UnityEngine;

[System.Serializable]
public enum eCheck
{
	Grass,
	bodies,
	cacheMove,
	control,
	corpseVisible,
	fastMode,
	is_Draggable,
	simpleMode,
	snow,
	terrainTexture,
	tooltips,
	useRain,
}

[System.Serializable]
public enum eSlider
{
	Effects,
	SOUND_VOL,
	sound,
}

[System.Serializable]
public class MUI_data : MonoBehaviour
{
	[System.NonSerialized]
	public static float scale = 1f;

	public static bool Get(eCheck c)
	{
		bool def = c != eCheck.is_Draggable && c != eCheck.simpleMode;
		return PlayerPrefs.GetInt("MUI_" + c, def ? 1 : 0) != 0;
	}

	public static void Set(int c, bool v)
	{
		// c is the eCheck position, so 3 writes MUI_control.
		PlayerPrefs.SetInt("MUI_" + (eCheck)c, v ? 1 : 0);
	}

	public static float GetFloat(eSlider s)
	{
		return PlayerPrefs.GetFloat("MUI_" + s, 1f);
	}
}
