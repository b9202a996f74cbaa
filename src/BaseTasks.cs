/*
 * Every 3 seconds, hides the info window and shows the first task hint whose condition on
 * upgrades, gold and gems holds.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseTasks : MonoBehaviour
{
	private float time;

	public virtual void Start()
	{
		this.time = 0f;
	}

	public virtual void Update()
	{
		if (this.time >= Time.time) return;
		this.time = Time.time + 3f;
		this.UpdateTasks();
	}

	public virtual void UpdateTasks()
	{
		InfoWindow.Hide();
		// Conditions are tested in order and only the first match shows a message. If none match,
		// the window is only hidden.
		if (!Upgrades.Has((int)eUpgrade.human_ArmySize) && Player.GetGems() > 0) Message.Show(Trl.Get("tBaseTask1"));
		else if (Upgrades.GetParam((int)eUpgrade.human_Militia).GetUnitsCount() < 2 && Player.GetGold() > 29) Message.Show(Trl.Get("tBaseTask2"));
		else if (Upgrades.GetParam((int)eUpgrade.human_ArmySize).GetVal() < 3 && Player.GetGems() > 0) Message.Show(Trl.Get("tBaseTask3"));
		else if (Upgrades.GetParam((int)eUpgrade.human_ArmySize).GetVal() < 3 && Player.GetGems() < 1) Message.Show(Trl.Get("tBaseTask4"));
	}

	public virtual void Main()
	{
	}
}
