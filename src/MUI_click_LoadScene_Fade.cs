/*
 * On a Click message, fades the screen out, can show a full-screen ad, and then loads sceneName.
 */
using System;
using UnityEngine;

[Serializable]
public class MUI_click_LoadScene_Fade : MonoBehaviour
{
	public string sceneName;

	public float fadeTime;

	public bool showFullScreenAd;

	private bool busy;

	public MUI_click_LoadScene_Fade()
	{
		sceneName = string.Empty;
		fadeTime = 1f;
	}

	public virtual void Click()
	{
		StartCoroutine(LateLoad());
	}

	public virtual void SetSceneToLoad(string s)
	{
		sceneName = s;
	}

	public virtual System.Collections.IEnumerator LateLoad()
	{
		// busy ignores clicks while a fade runs; when fadeTime is 0 or less the scene loads at
		// once and busy is never set.
		if (busy) yield break;
		if (!(fadeTime <= 0)) {
			busy = true;
			MUI_Fade.Out(fadeTime);
			// Loads 0.05 seconds before the fade ends.
			yield return new WaitForSeconds(fadeTime - 0.05f);
			busy = false;
		}
		if (showFullScreenAd) AdsManager.ShowFullScreen();
		LoadingLevel.LoadLevel(sceneName, false);
	}

	public virtual void Main()
	{
	}
}
