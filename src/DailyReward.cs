/*
 * Decides whether a daily reward can be claimed, using two dates kept in ObscuredPrefs: the first
 * time a check ever ran and the last claim. The first check only records its date and stays hidden
 * that day. After that, a reward is due whenever the stored claim's calendar day differs from
 * today. Claiming saves the current time.
 */
using UnityEngine;

/// <summary>
/// Trigger for DailyReward scene,
/// this trigger check is time to show daily reward and
/// initializes reward info text on start.
/// </summary>
[System.Serializable]
public class DailyReward : MonoBehaviour {
	protected string dailyRewardPrev;
	protected bool haveDailyReward;
	protected System.DateTime minAllowedDate;
	protected bool firstCheckDateNotShow;
	public TextMesh rewardInfoText;

	public DailyReward () {
		dailyRewardPrev = string.Empty;
	}

	public virtual void InitializeDailyReward () {
		System.DateTime now = System.DateTime.Now;
		string firstCheckDate = GetFirstCheckDate();
		if (firstCheckDate.Length == 0) {
			firstCheckDateNotShow = true;
			// On the very first run only the date is stored, so a new player sees no reward that
			// day.
			SetFirstCheckDate(now.ToString("s"));
			return;
		}

		System.DateTime firstDate = System.DateTime.Parse(firstCheckDate);
		if ((now - firstDate).Days <= 0 && firstDate.Day == now.Day) {
			firstCheckDateNotShow = true;
			return;
		}

		System.DateTime prevDate;
		dailyRewardPrev = GetDailyRewardPrev();
		if (dailyRewardPrev.Length > 0) prevDate = System.DateTime.Parse(dailyRewardPrev);
		else prevDate = now.AddDays(-1);

		if (prevDate.Year != now.Year || prevDate.Month != now.Month || prevDate.Day != now.Day) {
			haveDailyReward = true;
			// This value is only kept in memory here; SetDailyRewardCurrent persists it when the
			// reward is claimed.
			dailyRewardPrev = now.ToString("s");
		} else {
			haveDailyReward = false;
			// The next reward opens at the midnight after the last claim.
			minAllowedDate = prevDate.Date.AddDays(1);
		}
	}

	public virtual bool HaveDailyReward () {
		InitializeDailyReward();
		return haveDailyReward;
	}

	public virtual void SetDailyRewardCurrent () {
		// HaveDailyReward re-runs InitializeDailyReward, which refreshes dailyRewardPrev to now
		// before it is saved.
		if (!HaveDailyReward()) return;
		haveDailyReward = false;
		SetDailyRewardPrev(dailyRewardPrev);
	}

	private string GetDailyRewardPrev () {
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("DailyReward_Prev") ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("DailyReward_Prev") : string.Empty;
	}

	private void SetDailyRewardPrev (string val) {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("DailyReward_Prev", val);
	}

	private string GetFirstCheckDate () {
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("DailyReward_FirstTime") ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("DailyReward_FirstTime") : string.Empty;
	}

	private void SetFirstCheckDate (string val) {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("DailyReward_FirstTime", val);
	}

	public virtual void Start () {
		InitializeDailyReward();
		if (!Player.HaveGameSave()) {
			gameObject.SetActive(false);
		} else if (firstCheckDateNotShow) {
			gameObject.SetActive(false);
		} else if (rewardInfoText) {
			if (HaveDailyReward()) {
				rewardInfoText.text = Trl.Get("tMMDailyReward");
			} else {
				System.TimeSpan timeLeft = minAllowedDate - System.DateTime.Now;
				// Minutes are zero-padded, so 3 h 5 min left gives "3" and "05". Only the hours
				// part is shown, which covers the time up to the next midnight.
				rewardInfoText.text = Trl.GetFormat("tDailyRewardTimeLeftFormat", timeLeft.Hours.ToString(), timeLeft.Minutes >= 10 ? timeLeft.Minutes.ToString() : "0" + timeLeft.Minutes.ToString());
			}
		}
	}

	public virtual void OnClickDailyReward () {
		if (!HaveDailyReward()) return;
		SetDailyRewardCurrent();
		LoadingLevel.LoadLevel("DailyReward", false);
	}
}
