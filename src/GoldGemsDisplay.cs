/*
 * Updates the gold and gems text meshes from Player once a second; either text may be left unset.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldGemsDisplay : MonoBehaviour
{
	private float time;

	public TextMesh textGold;

	public TextMesh textGems;

	public virtual void Start()
	{
		this.time = 0f;
	}

	public virtual void Update()
	{
		// time starts at 0, so the first Update prints at once.
		if (this.time >= Time.time) return;
		this.time = Time.time + 1f;
		this.Print();
	}

	public virtual void Print()
	{
		if (this.textGold) this.textGold.text = string.Empty + Player.GetGold();
		if (this.textGems) this.textGems.text = string.Empty + Player.GetGems();
	}

	public virtual void Main()
	{
	}
}
