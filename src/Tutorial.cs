/*
 * Runs a scripted tutorial battle as one coroutine started from Awake. It hides most units, then
 * moves through stages. Each stage shows a dialogue key, waits for the dialogue to close, then
 * polls game state until a condition holds before revealing the next units. The conditions are
 * selection, unit position, turn number and the count of surviving units. If the player side is
 * wiped out in a combat stage, Defeat reloads the scene. Winning the last fight saves the tutorial
 * as finished, and OnDisable resets the shared static flags and the camera zoom lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Player units by index: 0 starts the tutorial, 2 and then 1 join later, and 3 replaces the
	/// first three in the final stage.
	/// </summary>
	public Unit[] unit;
	/// <summary>
	/// Nine enemies, indices 0 to 8, revealed in waves 0, 1–2, 3–5 and 6–8; all nine must be
	/// assigned or the hiding step throws.
	/// </summary>
	public Unit[] enemy;
	/// <summary>
	/// Markers: 3 shows while waiting for unit[0] to be selected, 1 and 2 are destinations for
	/// units 0 and 2, 4 shows while waiting for unit[1] to be selected, and 0 is the destination
	/// for unit[1].
	/// </summary>
	public Transform[] point;

	/// <summary>
	/// True from Awake until OnDisable.
	/// </summary>
	[NonSerialized]
	public static bool tutorial = false;
	/// <summary>
	/// 1 only while the player is asked to end the first turn, 0 otherwise.
	/// </summary>
	[NonSerialized]
	public static int step = 0;

	public virtual void Awake()
	{
		CameraMove.locZoom = true;
		tutorial = true;
		StartCoroutine_Auto(Idle());
	}

	/// <summary>
	/// Statics outlive the scene, so they are reset here so that a reload by Defeat starts clean.
	/// </summary>
	public virtual void OnDisable()
	{
		CameraMove.locZoom = false;
		tutorial = false;
		step = 0;
	}

	public virtual IEnumerator Idle()
	{
		var d = 100f;

		foreach (Transform p in point)
		{
			p.gameObject.SetActive(false);
		}

		// The end-turn button is hidden after two frames and the units after seven more; the
		// yields set this delay.
		yield return null;
		yield return null;
		FightManager.instance.endTurnButton.SetActive(false);
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		unit[1].gameObject.SetActive(false);
		unit[2].gameObject.SetActive(false);
		unit[3].gameObject.SetActive(false);
		enemy[0].gameObject.SetActive(false);
		enemy[1].gameObject.SetActive(false);
		enemy[2].gameObject.SetActive(false);
		enemy[3].gameObject.SetActive(false);
		enemy[4].gameObject.SetActive(false);
		enemy[5].gameObject.SetActive(false);
		enemy[6].gameObject.SetActive(false);
		enemy[7].gameObject.SetActive(false);
		enemy[8].gameObject.SetActive(false);
		CameraMove.locZoom = false;

		Message.Hide();

		// Waits for the mission turn counter to reach 1, checking every 0.3 s.
		while (Mission.turn < 1)
		{
			yield return new WaitForSeconds(0.3f);
		}

		Dialogue.Show("tDT_3");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		CameraMove.LookAt(unit[0].transform.position);
		unit[0].SetParty(eParty.player);
		CameraMove.UpdateBoundaries();

		Message.Show("tMT_3A");
		point[3].gameObject.SetActive(true);
		while (FightManager.selected != unit[0])
		{
			yield return new WaitForSeconds(0.5f);
		}

		point[3].gameObject.SetActive(false);

		// Snapshots the position and loops until unit[0] has moved. The message is A when nothing
		// is selected and B when something is.
		Vector3 pos = unit[0].pos;
		while (pos == unit[0].pos)
		{
			if (!FightManager.selected)
			{
				Message.Show("tMT_3A");
			}
			else
			{
				Message.Show("tMT_3B");
			}
			yield return new WaitForSeconds(0.5f);
		}

		Message.Hide();
		yield return new WaitForSeconds(1);
		
		Dialogue.Show("tDT_4");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		Message.Show("tMT_4");
		FightManager.instance.endTurnButton.SetActive(true);
		step = 1;
		FightManager.Unselect();
		// Ends when Mission.turn differs from the captured value, that is, once the turn has
		// passed.
		var turn = Mission.turn;
		while (turn == Mission.turn)
		{
			yield return new WaitForSeconds(1);
		}

		Message.Hide();

		step = 0;
		enemy[0].gameObject.SetActive(true);
		enemy[0].SetParty(eParty.enemy);
		enemy[0].CheckVisibility();
		CameraMove.LookAt(unit[0].transform.position);

		Dialogue.Show("tDT_5");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		// If unit[0] dies first, Defeat takes over and this coroutine stops.
		while (enemy[0].IsAlive())
		{
			if (!unit[0].IsAlive())
			{
				StartCoroutine_Auto(Defeat());
				yield break;
			}

			Message.Show("tMT_5");
			yield return new WaitForSeconds(1);
		}

		FightManager.Unselect();

		Message.Hide();
		Dialogue.Show("tDT_7");
		unit[2].gameObject.SetActive(true);
		unit[2].SetParty(eParty.player);
		unit[2].CheckVisibility();
		unit[0].NewTurn();
		CameraMove.LookAt(unit[2].transform.position);

		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		Message.Show("tMT_7");
		point[1].gameObject.SetActive(true);
		point[2].gameObject.SetActive(true);
		// dist is an int counter, so the loop needs at least 2 hits. s is 0 and 2 and p is 1 and
		// 2, giving four unit/marker pairs, each counted when within 2 units horizontally. For
		// example, unit[0] near point[1] plus unit[2] near point[2] gives 2 and ends the loop.
		int dist = 0;
		while (dist < 1.8f)
		{
			Message.Show("tMT_7");
			dist = 0;
			for (int s = 0; s <= 3; s += 2)
			{
				for (int p = 1; p <= 2; p++)
				{
					Vector3 dv = unit[s].transform.position - point[p].position;
					dv.y = 0;
					if (dv.magnitude < 2)
					{
						dist++;
					}
				}
			}
			yield return new WaitForSeconds(0.5f);
		}

		Message.Hide();
		point[1].gameObject.SetActive(false);
		point[2].gameObject.SetActive(false);
		FightManager.Unselect();
		Dialogue.Show("tDT_6");
		unit[1].gameObject.SetActive(true);
		unit[1].SetParty(eParty.player);
		unit[1].CheckVisibility();
		CameraMove.UpdateBoundaries();
		CameraMove.LookAt(unit[1].transform.position);

		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		Message.Show("tMT_6");
		point[4].gameObject.SetActive(true);
		while (FightManager.selected != unit[1])
		{
			yield return new WaitForSeconds(0.5f);
		}

		point[4].gameObject.SetActive(false);
		point[0].gameObject.SetActive(true);

		// Starting at 100 makes the loop run at least once. The distance is truncated, so 2.9
		// becomes 2 and ends the loop: any horizontal distance under 3 passes.
		dist = (int)d;
		while (dist > 2)
		{
			Message.Show("tMT_6");
			Vector3 dv = unit[1].transform.position - point[0].position;
			dv.y = 0;
			dist = (int)dv.magnitude;
			yield return new WaitForSeconds(0.5f);
		}

		point[0].gameObject.SetActive(false);
		Message.Hide();
		FightManager.Unselect();
		unit[0].NewTurn();
		unit[1].NewTurn();
		unit[2].NewTurn();
		enemy[1].gameObject.SetActive(true);
		enemy[2].gameObject.SetActive(true);
		enemy[1].SetParty(eParty.enemy);
		enemy[2].SetParty(eParty.enemy);
		enemy[1].CheckVisibility();
		enemy[2].CheckVisibility();

		Dialogue.Show("tDT_8");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		Message.Show("tMT_8");
		// Polls every 2 s until no enemy remains, starting Defeat if the player count drops below
		// 1.
		while (UnitManager.CountUnits(eParty.enemy) > 0)
		{
			if (UnitManager.CountUnits(eParty.player) < 1)
			{
				StartCoroutine_Auto(Defeat());
				yield break;
			}

			Message.Show("tMT_8");
			yield return new WaitForSeconds(2);
		}

		Message.Hide();
		FightManager.Unselect();
		unit[0].NewTurn();
		unit[1].NewTurn();
		unit[2].NewTurn();
		enemy[3].gameObject.SetActive(true);
		enemy[4].gameObject.SetActive(true);
		enemy[5].gameObject.SetActive(true);
		enemy[3].SetParty(eParty.enemy);
		enemy[4].SetParty(eParty.enemy);
		enemy[5].SetParty(eParty.enemy);
		enemy[3].CheckVisibility();
		enemy[4].CheckVisibility();
		enemy[5].CheckVisibility();

		Dialogue.Show("tDT_9");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		while (UnitManager.CountUnits(eParty.enemy) > 0)
		{
			if (UnitManager.CountUnits(eParty.player) < 1)
			{
				StartCoroutine_Auto(Defeat());
				yield break;
			}

			Message.Show("tMT_9");
			yield return new WaitForSeconds(2);
		}
		// The last wave appears as soon as the previous one is cleared, with no dialogue in
		// between.
		enemy[6].gameObject.SetActive(true);
		enemy[7].gameObject.SetActive(true);
		enemy[8].gameObject.SetActive(true);
		enemy[6].SetParty(eParty.enemy);
		enemy[7].SetParty(eParty.enemy);
		enemy[8].SetParty(eParty.enemy);
		enemy[6].CheckVisibility();
		enemy[7].CheckVisibility();
		enemy[8].CheckVisibility();

		FightManager.Unselect();

		// The first three units are deactivated and made neutral, leaving unit[3] as the only unit
		// this script puts on the player side.
		unit[0].gameObject.SetActive(false);
		unit[1].gameObject.SetActive(false);
		unit[2].gameObject.SetActive(false);
		unit[0].SetParty(eParty.neutral);
		unit[1].SetParty(eParty.neutral);
		unit[2].SetParty(eParty.neutral);
		unit[3].gameObject.SetActive(true);
		unit[3].SetParty(eParty.player);
		unit[3].CheckVisibility();
		CameraMove.UpdateBoundaries();
		CameraMove.LookAt(unit[3].transform.position);

		Dialogue.Show("tDT_10");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		CameraMove.SavePos();

		while (UnitManager.CountUnits(eParty.enemy) > 0)
		{
			if (UnitManager.CountUnits(eParty.player) < 1)
			{
				StartCoroutine_Auto(Defeat());
				yield break;
			}

			Message.Show("tMT_10");
			yield return new WaitForSeconds(2);
		}

		// Completion is saved to disk before the end screen is shown with the tEndTutorial key.
		Player.SetTutorialFinished(true);
		Player.SaveToDisk();

		UI_Victory.Defeat("tEndTutorial");

	}

	/// <summary>
	/// Waits for the defeat dialogue to close, then reloads the Tutorial scene, which runs
	/// OnDisable and then Awake again.
	/// </summary>
	public virtual IEnumerator Defeat()
	{
		Dialogue.Show("tTutorialDefeat");
		while (Dialogue.IsOpen())
		{
			yield return new WaitForSeconds(1);
		}

		Application.LoadLevel("Tutorial");
	}

	public virtual void Main()
	{
	}

}
