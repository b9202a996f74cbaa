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
		if (!Upgrades.Has(2) && Player.GetGems() > 0) Message.Show(Trl.Get("tBaseTask1"));
		else if (Upgrades.GetParam(5).GetUnitsCount() < 2 && Player.GetGold() > 29) Message.Show(Trl.Get("tBaseTask2"));
		else if (Upgrades.GetParam(2).GetVal() < 3 && Player.GetGems() > 0) Message.Show(Trl.Get("tBaseTask3"));
		else if (Upgrades.GetParam(2).GetVal() < 3 && Player.GetGems() < 1) Message.Show(Trl.Get("tBaseTask4"));
	}

	public virtual void Main()
	{
	}
}
