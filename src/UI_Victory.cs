/*
 * Shows the end-of-mission window. Static Victory and Defeat calls forward to the instance
 * registered in Awake, and both outcomes set shown and hide the listed UI. A victory pays gold,
 * gems and a per-unit bonus, with a separate formula for skirmish. A defeat plays a sound and
 * clears the save.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Victory : MonoBehaviour
{
	public GameObject[] hideUI;
	public GameObject window;
	public TextMesh text;
	[NonSerialized]
	public static bool shown;
	[NonSerialized]
	private static UI_Victory instance;

	public virtual void Awake()
	{
		// The static entry points depend on this; they fail if no instance has run Awake.
		instance = this;
		shown = false;
		window.SetActive(false);
	}

	public virtual void VictoryNow()
	{
		shown = true;
		for (int i = 0; i < hideUI.Length; i++)
		{
			hideUI[i].SetActive(false);
		}
		window.SetActive(true);
		SaveLoadManager.Victory();
		if (Skirmish.skirmish)
		{
			VictorySkirmish();
			return;
		}
		string key = "t" + Player.currentMission + "_Victory";
		if (Trl.Has(key))
		{
			this.text.text = Trl.Get(key);
		}
		else
		{
			this.text.text = Trl.Get("tVictoryMsg");
		}
		int stars = MissionManager.GetStars(Player.currentMission);
		// Stars drop to the difficulty value when the current difficulty is below the one stored
		// without overwrite.
		if (Player.GetDifficulty() < Player.GetDifficultyWithoutOverwrite())
		{
			stars = Player.GetDifficulty();
		}
		int gold = 100 + stars * 50;
		int gems = 0;
		// Gems are given only at the unmodified difficulty and below 3 stars.
		if (Player.GetDifficulty() == Player.GetDifficultyWithoutOverwrite())
		{
			gems = ((stars < 3) ? 1 : 0);
		}
		// Integer math scales gold by 10% per level of the extra-gold upgrade. With 2 stars and
		// level 3: (100+100)*13/10 = 260, then mission gold is added and negatives are clamped to
		// 0.
		gold *= 10 + Upgrades.GetParam((int)eUpgrade.human_ExtraMissionGold).GetVal();
		gold /= 10;
		gold += Mission.gold;
		int unitCount = UnitManager.CountUnits(eParty.player);
		if (gold < 0)
		{
			gold = 0;
		}
		this.text.text = this.text.text + "\n\n" + Trl.GetFormat("tRewardGoldGems", string.Empty + gold, string.Empty + unitCount + " x 10 = " + unitCount * 10, string.Empty + gems);
		Player.Victory(Player.GetDifficulty() == Player.GetDifficultyWithoutOverwrite());
		Player.AddGems(gems);
		Player.AddGold(gold);
		// The unit bonus is paid separately at 10 per surviving player unit, shown in the text as
		// e.g. "4 x 10 = 40".
		Player.AddGold(unitCount * 10);
	}

	public virtual void VictorySkirmish()
	{
		text.text = Trl.Get("tVictoryMsg");
		int gems = ((Skirmish.difficulty > 1) ? 1 : 0);
		MissionManager.SetStars(Player.currentMission, 1);
		// Skirmish difficulty 2 gives 250 base gold and 1 gem; difficulty 1 or lower gives no gem.
		int gold = 150 + Skirmish.difficulty * 50;
		gold *= 10 + Upgrades.GetParam((int)eUpgrade.human_ExtraMissionGold).GetVal();
		gold /= 10;
		gold += Mission.gold;
		int unitCount = UnitManager.CountUnits(eParty.player);
		if (gold < 0)
		{
			gold = 0;
		}
		text.text = text.text + "\n\n" + Trl.GetFormat("tRewardGoldGems", string.Empty + gold, string.Empty + unitCount + " x 10 = " + unitCount * 10, string.Empty + gems);
		Player.Victory(true);
		Player.AddGems(gems);
		Player.AddGold(gold);
		Player.AddGold(unitCount * 10);
	}

	/// <summary>
	/// Applies the star-based reward without mission gold or the unit bonus. The tutorial mission
	/// gets no star, and the player is saved to disk.
	/// </summary>
	public static void TestVictoryWithoutGameplay(string missionID)
	{
		int stars = MissionManager.GetStars(missionID);
		int gems = ((stars < 3) ? 1 : 0);
		int gold = 100 + stars * 50;
		gold *= 10 + Upgrades.GetParam((int)eUpgrade.human_ExtraMissionGold).GetVal();
		gold /= 10;
		if (missionID != MissionManager.instance.tutorialMission)
		{
			MissionManager.AddStar(missionID);
		}
		Player.AddGems(gems);
		Player.AddGold(gold);
		Player.SaveToDisk();
	}

	public virtual void DefeatNow(string t)
	{
		shown = true;
		for (int i = 0; i < hideUI.Length; i++)
		{
			hideUI[i].SetActive(false);
		}
		window.SetActive(true);
		text.text = t;
		MUI_Sound.Play(eSoundMUI.Defeat);
		SaveLoadManager.ClearSaveNow();
	}

	public static void Defeat(string t)
	{
		instance.DefeatNow(Trl.Get(t));
	}

	public static void Defeat()
	{
		instance.DefeatNow(Trl.Get("tDefeatMsg"));
	}

	public static void Victory()
	{
		instance.VictoryNow();
	}

	public virtual void Main()
	{
	}
}
