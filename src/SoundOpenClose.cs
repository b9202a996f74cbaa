/*
 * Plays an open sound on enable and a close sound on disable, unless that sound is none or the
 * sound player is destroyed. skipFirstN silences the first N events of either kind, counting
 * enables and disables together.
 */
using UnityEngine;

[System.Serializable]
public class SoundOpenClose : MonoBehaviour
{
	public eSoundMUI soundOpen;
	public eSoundMUI soundClose;
	public int skipFirstN;

	public virtual void OnEnable()
	{
		if (skipFirstN > 0) skipFirstN--;
		else
		{
		if (soundOpen != eSoundMUI.none)
		{
		if (MUI_Sound.IsDestroyed()) return;
		MUI_Sound.Play(soundOpen);
		}
		}
	}
	
	public virtual void OnDisable()
	{
		if (skipFirstN > 0) skipFirstN--;
		else
		{
		if (soundClose != eSoundMUI.none)
		{
		if (MUI_Sound.IsDestroyed()) return;
		MUI_Sound.Play(soundClose);
		}
		}
	}
}
