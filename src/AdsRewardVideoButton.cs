/*
 * Shows an optional "watch a video for a reward" button that picks a random reward, labels itself
 * with it and grants it after the video finishes. Every half second of unscaled time it asks
 * AdsManager whether a video can be shown, and hides or shows itself only when that answer
 * changes. The pending reward is held in static fields, so all instances share one reward. The
 * reward stays until CallbackOnFinishedVideoAdReward grants it and resets the type to num. The
 * next check then picks a new reward.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdsRewardVideoButton : MonoBehaviour {
	public ShopBuilding shopScrolls;
	public ShopBuilding shopPotions;
	public Material goldIcon;
	public Material gemIcon;
	protected float lastCheckTime;
	protected bool disabled;
	protected bool updateReward;
	[System.NonSerialized]
	protected static int currValue;
	[System.NonSerialized]
	protected static eVideoRewardType currType = eVideoRewardType.num;

	public AdsRewardVideoButton () {
		updateReward = true;
	}

	public virtual void Start () {
		CheckAvailable();
	}

	public virtual void Update () {
		// Unscaled time keeps the polling running while Time.timeScale is zero.
		if (Time.unscaledTime - lastCheckTime > 0.5f) {
			lastCheckTime = Time.unscaledTime;
			CheckAvailable();
		}
	}

	protected virtual void CheckAvailable () {
		if (AdsManager.CanShowNextVideoReward()) {
			// A new reward is picked only when none is pending, so the same reward survives across
			// checks and scene reloads until it is claimed.
			if (currType == eVideoRewardType.num) {
				SelectReward();
				updateReward = true;
			}
			if (updateReward) {
				updateReward = false;
				UpdateRewardInfo();
			}
			// The button is only toggled on a change between available and unavailable, so the log
			// and SetButtonEnabled run once per change. Since disabled starts false, the first
			// check that finds no video disables the button.
			if (disabled) {
				DevConsole.Log("Ads: AdsRewardVideoButton -> enabled");
				disabled = false;
				SetButtonEnabled(true);
			}
		} else if (!disabled) {
			DevConsole.Log("Ads: AdsRewardVideoButton -> disabled");
			disabled = true;
			SetButtonEnabled(false);
		}
	}

	public virtual void SetButtonEnabled (bool enable) {
		if (renderer) renderer.enabled = enable;
		BoxCollider box = GetComponent(typeof(BoxCollider)) as BoxCollider;
		if (box) box.enabled = enable;
		// DontRequireReceiver lets the message go out even when no component handles Enable or
		// Disable.
		gameObject.SendMessage(enable ? "Enable" : "Disable", SendMessageOptions.DontRequireReceiver);
		// Iterating a Transform visits only direct children, so deeper descendants keep their
		// renderer and collider state.
		foreach (Transform child in transform) {
			if (child.gameObject.renderer) child.gameObject.renderer.enabled = enable;
			box = child.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
			if (box) box.enabled = enable;
		}
	}

	public virtual void SelectReward () {
		string[] parameters = GameConfig.GetConfigValue("WatchRewardVideoParams").Split(' ');
		// Fewer than seven space-separated entries falls back to 50 gold rather than reading past
		// the array.
		if (parameters.Length < 7) {
			currType = eVideoRewardType.gold;
			currValue = 50;
			Debug.LogError("WatchRewardVideoParams - invalid params");
			return;
		}

		int[] weights = new int[(int)eVideoRewardType.num];
		int total = 0;
		// The leading entries are per-type weights in enum order, turned into running totals. For
		// example, weights 50 10 20 20 give bounds 50 60 80 100, and a roll of 55 lands on index
		// 1.
		for (int i = 0; i < (int)eVideoRewardType.num; i++) {
			total += int.Parse(parameters[i]);
			weights[i] = total;
		}

		currType = eVideoRewardType.gold;
		int roll = Random.Range(0, total);
		for (int i = 0; i < (int)eVideoRewardType.num; i++) {
			if (roll < weights[i]) {
				currType = (eVideoRewardType)i;
				break;
			}
		}

		// A gem is allowed once per calendar day: the date stored when a gem was last granted
		// turns a same-day gem roll into gold.
		if (currType == eVideoRewardType.gem && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("VideoRewardGem")) {
			if (System.DateTime.Parse(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("VideoRewardGem")).Date == System.DateTime.Now.Date)
				currType = eVideoRewardType.gold;
		}
		if (currType == eVideoRewardType.scroll && !shopScrolls) currType = eVideoRewardType.gold;
		if (currType == eVideoRewardType.potion && !shopPotions) currType = eVideoRewardType.gold;

		if (currType == eVideoRewardType.gold) {
			int minGold = int.Parse(parameters[4]);
			int maxGold = int.Parse(parameters[5]);
			float power = float.Parse(parameters[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
			float factor = Random.Range(0.001f, 1f);
			// Entries 4 to 6 are min, max and exponent. With 100, 500, 2 and factor 0.5, the
			// result is 100 + 400 × 0.25 = 200. A power above 1 pushes results toward the minimum.
			currValue = (int)(minGold + (maxGold - minGold) * Mathf.Pow(factor, power));
			// Integer division rounds down to a multiple of ten, so 244 becomes 240.
			currValue = currValue / 10 * 10;
		} else if (currType == eVideoRewardType.gem) {
			currValue = 1;
		} else if (currType == eVideoRewardType.scroll || currType == eVideoRewardType.potion) {
			ShopBuilding shop = currType == eVideoRewardType.scroll ? shopScrolls : shopPotions;
			UParam upgradeParam = Upgrades.GetParam((int)shop.upgrade);
			int level = upgradeParam.GetVal();
			List<eScroll> scrolls = new List<eScroll>();
			scrolls.AddRange(shop.scrolls1);
			// Higher shop upgrade levels add more tiers to the pool. A level of 1 or below uses
			// only the first tier.
			if (level >= 2) scrolls.AddRange(shop.scrolls2);
			if (level >= 3) scrolls.AddRange(shop.scrolls3);
			if (level >= 4) scrolls.AddRange(shop.scrolls4);
			if (level >= 5) scrolls.AddRange(shop.scrolls5);
			if (scrolls.Count > 0) {
				// For scrolls and potions, currValue holds an eScroll value cast to int rather
				// than an amount.
				currValue = (int)scrolls[Random.Range(0, scrolls.Count)];
			} else {
				currType = eVideoRewardType.gold;
				currValue = 50;
			}
		}
		Debug.Log("Next video reward: " + currType + " " + currValue);
	}

	public virtual void UpdateRewardInfo () {
		TextMesh label = GetComponentInChildren(typeof(TextMesh)) as TextMesh;
		if (currType == eVideoRewardType.gold) {
			if (label) label.text = Trl.Get("tVideoRewardFreeGoldLabel");
			if (renderer) renderer.material = goldIcon;
		} else if (currType == eVideoRewardType.gem) {
			if (label) label.text = Trl.Get("tVideoRewardFreeGemLabel");
			if (renderer) renderer.material = gemIcon;
		} else if (currType == eVideoRewardType.scroll || currType == eVideoRewardType.potion) {
			if (label) label.text = Trl.Get(currType == eVideoRewardType.scroll ? "tVideoRewardFreeScrollLabel" : "tVideoRewardFreePotionLabel");
			ScrollParam scrollParam = ScrollsParam.Get((eScroll)currValue);
			if (renderer && scrollParam) renderer.material = scrollParam.icon;
		}
	}

	public virtual string GetCurrTypeName () {
		string name = string.Empty;
		if (currType == eVideoRewardType.gold) {
			name = Trl.GetFormat("tVideoRewardGoldFormat", currValue.ToString());
		} else if (currType == eVideoRewardType.gem) {
			name = Trl.Get("tVideoRewardOneGem");
		} else if (currType == eVideoRewardType.scroll || currType == eVideoRewardType.potion) {
			ScrollParam scrollParam = ScrollsParam.Get((eScroll)currValue);
			if (scrollParam) name = scrollParam.Name();
		}
		return name;
	}

	public virtual void Click () {
		if (currType == eVideoRewardType.num) return;
		if (!AdsManager.CanShowNextVideoReward()) return;
		string message = Trl.GetFormat("tMessageRewardTypeForViewVideoAds", GetCurrTypeName());
		AdsManager.ShowVideoRewardViewQuestion(message, CallbackOnFinishedVideoAdReward);
	}

	public virtual void CallbackOnFinishedVideoAdReward () {
		// The message is built before the reset below, because GetCurrTypeName reads currType and
		// currValue.
		string message = Trl.GetFormat("tMessageRewardTypeForViewVideoAdsReceived", GetCurrTypeName());
		AdsManager.ShowVideoRewardedMessage(message);
		if (currType == eVideoRewardType.gold) {
			Player.AddGold(currValue);
		} else if (currType == eVideoRewardType.gem) {
			// The timestamp is written in sortable "s" format and read back by SelectReward's gem
			// check.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("VideoRewardGem", System.DateTime.Now.ToString("s"));
			Player.AddGems(1);
		} else if (currType == eVideoRewardType.scroll || currType == eVideoRewardType.potion) {
			Player.GetScrolls().AddScroll((eScroll)currValue, 1);
		}
		currType = eVideoRewardType.num;
		currValue = 0;
	}
}
