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
		instance = this;
		shown = false;
		window.SetActive(false);
	}

	public virtual void VictoryNow()
	{
		shown = true;
		GameObject[] array = hideUI;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SetActive(false);
		}
		window.SetActive(true);
		SaveLoadManager.Victory();
		if (Skirmish.skirmish)
		{
			VictorySkirmish();
			return;
		}
		string text = "t" + Player.currentMission + "_Victory";
		if (Trl.Has(text))
		{
			this.text.text = Trl.Get(text);
		}
		else
		{
			this.text.text = Trl.Get("tVictoryMsg");
		}
		int stars = MissionManager.GetStars(Player.currentMission);
		if (Player.GetDifficulty() < Player.GetDifficultyWithoutOverwrite())
		{
			stars = Player.GetDifficulty();
		}
		int num = 100 + stars * 50;
		int num2 = 0;
		if (Player.GetDifficulty() == Player.GetDifficultyWithoutOverwrite())
		{
			num2 = ((stars < 3) ? 1 : 0);
		}
		num *= 10 + Upgrades.GetParam(22).GetVal();
		num /= 10;
		num += Mission.gold;
		int num3 = UnitManager.CountUnits(eParty.player);
		if (num < 0)
		{
			num = 0;
		}
		this.text.text = this.text.text + "\n\n" + Trl.GetFormat("tRewardGoldGems", string.Empty + num, string.Empty + num3 + " x 10 = " + num3 * 10, string.Empty + num2);
		Player.Victory(Player.GetDifficulty() == Player.GetDifficultyWithoutOverwrite());
		Player.AddGems(num2);
		Player.AddGold(num);
		Player.AddGold(num3 * 10);
	}

	public virtual void VictorySkirmish()
	{
		text.text = Trl.Get("tVictoryMsg");
		int num = ((Skirmish.difficulty > 1) ? 1 : 0);
		MissionManager.SetStars(Player.currentMission, 1);
		int num2 = 150 + Skirmish.difficulty * 50;
		num2 *= 10 + Upgrades.GetParam(22).GetVal();
		num2 /= 10;
		num2 += Mission.gold;
		int num3 = UnitManager.CountUnits(eParty.player);
		if (num2 < 0)
		{
			num2 = 0;
		}
		text.text = text.text + "\n\n" + Trl.GetFormat("tRewardGoldGems", string.Empty + num2, string.Empty + num3 + " x 10 = " + num3 * 10, string.Empty + num);
		Player.Victory(true);
		Player.AddGems(num);
		Player.AddGold(num2);
		Player.AddGold(num3 * 10);
	}

	public static void TestVictoryWithoutGameplay(string missionID)
	{
		int stars = MissionManager.GetStars(missionID);
		int num = ((stars < 3) ? 1 : 0);
		int num2 = 100 + stars * 50;
		num2 *= 10 + Upgrades.GetParam(22).GetVal();
		num2 /= 10;
		if (missionID != MissionManager.instance.tutorialMission)
		{
			MissionManager.AddStar(missionID);
		}
		Player.AddGems(num);
		Player.AddGold(num2);
		Player.SaveToDisk();
	}

	public virtual void DefeatNow(string t)
	{
		shown = true;
		GameObject[] array = hideUI;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SetActive(false);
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
