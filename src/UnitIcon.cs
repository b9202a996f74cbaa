/*
 * Drives a unit's icon: the background takes the party and hero color, or grey when the unit
 * cannot act, the counter shows stacks of two or more, and the progress bar shows condition. It
 * refreshes once a second, removes itself once the unit's HP reaches zero, and a click centres the
 * camera and hands the unit to the fight manager.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon : MonoBehaviour
{
	public GameObject bkg;
	public Renderer progress;
	public Renderer counter;
	public Material[] mat;
	private Unit unit;
	private float time;
	private Color color;

	public virtual void SetUnit(Unit u)
	{
		unit = u;
		bkg.SetActive(true);
		Print();
		time = Time.time + 1f;
	}

	public virtual void Print()
	{
		color = Party.GetIconColor((int)unit.party, unit.hero);
		if (unit.CanDoSomething()) bkg.renderer.material.SetColor("_Color1", color);
		else bkg.renderer.material.SetColor("_Color1", new Color(0.6f, 0.6f, 0.6f, 1f));

		if (unit.count < 2) counter.enabled = false;
		else
		{
			counter.enabled = true;
			counter.material = mat[unit.count - 2];
		}

		progress.material.SetFloat("_progress", unit.GetCondition());
	}

	public virtual void Click()
	{
		CameraMove.LookAt(unit.transform.position);
		FightManager.instance.ProcessClickUnit(unit);
	}

	public virtual void Update()
	{
		if (time < Time.time)
		{
			time = Time.time + 1f;
			if (unit.HP <= 0) Destroy(gameObject);
			else Print();
		}
	}

	public virtual void Main() { }
}
