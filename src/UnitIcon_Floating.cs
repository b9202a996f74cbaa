/*
 * Billboard icon that faces the camera every frame and, once a unit is set, re-prints its stack
 * counter and condition bar once a second. Only player units get their background tinted by party
 * color or greyed when they cannot act. Scale and height change only when camera zoom changes:
 * draggable mode and normal zoom use a large scale at height 0.5, and zoom below 0.7 uses a
 * smaller, higher one.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon_Floating : MonoBehaviour
{
	public Renderer progress;
	public Renderer counter;
	public Material[] mat;
	private Unit unit;
	private float time;
	/// <summary>
	/// Starts at 1, so no scale is applied until CameraMove.zoom differs from 1.
	/// </summary>
	private float zoom = 1f;
	private Color color;

	public virtual void Awake()
	{
		time = Time.time + 1f;
	}

	public virtual void Update()
	{
		if (time < Time.time && unit)
		{
			time = Time.time + 1f;
			Print();
		}
		transform.rotation = CameraMove.t.rotation;
		if (CameraMove.zoom != zoom)
		{
			zoom = CameraMove.zoom;
			if (MUI_data.Get(eCheck.is_Draggable))
			{
				transform.localScale = new Vector3(1, 2, 1) * 2.2f;
				var position = transform.localPosition;
				transform.localPosition = new Vector3(position.x, 0.5f, position.z);
			}
			else if (zoom < 0.7f)
			{
				transform.localScale = new Vector3(1, 2, 1) * 1.4f;
				var position = transform.localPosition;
				transform.localPosition = new Vector3(position.x, 2f, position.z);
			}
			else
			{
				transform.localScale = new Vector3(1, 2, 1) * 2.5f;
				var position = transform.localPosition;
				transform.localPosition = new Vector3(position.x, 0.5f, position.z);
			}
			// Runs after the branches, so simple units always sit at height 0.
			if (unit && unit.simple)
			{
				var position = transform.localPosition;
				transform.localPosition = new Vector3(position.x, 0f, position.z);
			}
		}
	}

	public virtual void SetUnit(Unit u)
	{
		unit = u;
		Print();
		time = Time.time + 1f;
	}

	public virtual void Print()
	{
		if (unit.party == eParty.player)
		{
			color = Party.GetIconColor((int)unit.party, unit.hero);
			if (unit.CanDoSomething()) renderer.material.SetColor("_Color1", color);
			else renderer.material.SetColor("_Color1", new Color(0.6f, 0.6f, 0.6f, 1f));
		}
		if (unit.count < 2) counter.enabled = false;
		else
		{
			counter.enabled = true;
			counter.material = mat[unit.count - 2];
		}

		progress.material.SetFloat("_progress", unit.GetCondition());
	}

	public virtual void Main() { }
}
