/*
 * Plays interface sounds through the instance that woke last. Each eSoundMUI value indexes the
 * clips array, and the sound slider from MUI_data both mutes playback below 0.1 and sets its
 * volume.
 */
using UnityEngine;

[System.Serializable]
public enum eSoundMUI
{
	none,
	es,
	Defeat,
}

[System.Serializable]
public class MUI_Sound : MonoBehaviour
{
	public AudioClip[] clips;

	[System.NonSerialized]
	static MUI_Sound inst;
	[System.NonSerialized]
	static bool destroyed = false;

	public void Awake()
	{
		inst = this;
		destroyed = false;
	}

	public void OnDestroy()
	{
		if (inst == this) destroyed = true;
	}

	public static bool IsDestroyed()
	{
		return destroyed;
	}

	public static void Play(eSoundMUI s)
	{
		// Defeat is index 2, so it needs at least three clips; none never plays.
		if (!inst || s == eSoundMUI.none || inst.clips == null || (int)s >= inst.clips.Length || !inst.clips[(int)s]) return;
		if (MUI_data.GetFloat(eSlider.sound) < 0.1f) return;
		AudioSource a = inst.GetComponent<AudioSource>();
		if (!a) a = inst.gameObject.AddComponent<AudioSource>();
		a.clip = inst.clips[(int)s];
		a.volume = MUI_data.GetFloat(eSlider.sound);
		a.Play();
	}
}
