/*
 * Shows the ad banner while this object is enabled and hides it again when disabled; with hide
 * set, the roles swap. Nothing is sent unless the config flag for the chosen location is true.
 */
using UnityEngine;

[System.Serializable]
public class AdsShowBanner : MonoBehaviour {
	public eShowBannerLocation location;
	public bool hide;

	public AdsShowBanner () {
		location = eShowBannerLocation.mainMenu;
	}

	public virtual void Start () {
	}

	public virtual void OnEnable () {
		if (!IsEnabledInConfig()) return;
		if (!hide) AdsManager.OnShowBanner();
		else AdsManager.OnHideBanner();
	}

	public virtual void OnDisable () {
		if (!IsEnabledInConfig()) return;
		if (!hide) AdsManager.OnHideBanner();
		else AdsManager.OnShowBanner();
	}

	public virtual bool IsEnabledInConfig () {
		if (location == eShowBannerLocation.mainMenu)
			return GameConfig.GetConfigValueAsBool("ShowBannerInMainMenu");
		if (location == eShowBannerLocation.@base)
			return GameConfig.GetConfigValueAsBool("ShowBannerInBase");
		if (location == eShowBannerLocation.mission) {
			// Missions never show a banner on the tutorial level, whatever the config says.
			if (string.Equals(Application.loadedLevelName, LoadingLevel.levelTutorial, System.StringComparison.OrdinalIgnoreCase))
				return false;
			return GameConfig.GetConfigValueAsBool("ShowBannerInMission");
		}
		return false;
	}
}
