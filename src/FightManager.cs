/*
 * Runs the turn-based hex battle. It turns pointer clicks on units and highlight hexes into
 * selection, movement, attack, heal and join commands, and it runs the turns of the
 * computer-controlled parties. The first click on a marker stores selectedHex, path and target and
 * shows a preview with arrows and a damage estimate; a second click on the same marker carries out
 * the action. Highlight markers are kept in pools that are hidden and reused. Join markers are the
 * exception: they are created for each selection and destroyed again. The busy flag blocks input
 * while a move, attack, heal or AI coroutine runs, and AITurn plays the rage, friend and enemy
 * parties in that order before handing the turn back to the player.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class FightManager : MonoBehaviour
{
	[System.NonSerialized]
	public static Unit selected = null;
	public GameObject endTurnButton = null;
	public GameObject newTurnWindow = null;
	public GameObject undoMoveButton = null;
	public GameObject ingameUI = null;
	public TextMesh enemyTurnText = null;
	public GameObject hex = null;
	public GameObject hexAttack = null;
	public GameObject hexHeal = null;
	public GameObject hexJoin = null;
	public GameObject hexSelect = null;
	public GameObject hexRange = null;
	public GameObject[] arrowMove = null;
	public GameObject arrowAttack = null;
	public GameObject arrowHeal = null;
	public GameObject arrowMoveEnd = null;
	private bool arrowsShow = false;
	/// <summary>
	/// Pool of move markers, 128 of them, created on the first BuildHexes call. Marker k stands for
	/// the k-th hex returned by Map.HexesToMove.
	/// </summary>
	private GameObject[] hexes;
	/// <summary>
	/// Attack-target markers. The pool grows in BuildHexesMoveAttack to at least 32 entries.
	/// </summary>
	private GameObject[] hexesAM;
	/// <summary>
	/// Heal-target markers, grown in BuildHexesMoveHeal in the same way as the attack pool.
	/// </summary>
	private GameObject[] hexesH;
	/// <summary>
	/// Attack-range markers, 256 of them, created on the first BuildHexesRange call.
	/// </summary>
	private GameObject[] hexesR;
	/// <summary>
	/// Join markers. Unlike the other pools, these are instantiated for each selection and
	/// destroyed by ClearHexes.
	/// </summary>
	private GameObject[] hexesJ;
	/// <summary>
	/// Set while a move, attack, heal or AI turn coroutine runs. Update and ProcessClickUnit ignore
	/// input until it is cleared again.
	/// </summary>
	private bool busy = false;
	[System.NonSerialized]
	public static FightManager instance = null;
	[System.NonSerialized]
	public static Color ambient;
	/// <summary>
	/// The object and unit under the pointer at press time. A release counts as a click only when
	/// it lands on this same object.
	/// </summary>
	private GameObject downGO;
	private Unit downU;
	/// <summary>
	/// Preview state from the first click on a marker. A second click on the same selectedHex
	/// confirms the action, and CancelNow or a new unit click drops it.
	/// </summary>
	private GameObject selectedHex;
	private Vector3[] path;
	private Unit target;
	[System.NonSerialized]
	public static bool arrowsVisible = false;
	/// <summary>
	/// The unit that CenterOnNext last moved the camera to.
	/// </summary>
	public Unit current = null;

	public void  Awake()
	{
		// The static Cancel, Unselect and ClearUndoMove calls reach the scene object through this
		// field, so they depend on Awake having run first.
		instance = this;
	}

	public IEnumerator  Start()
	{
		// The scene's ambient light is stored once, at start, in a static field.
		ambient = RenderSettings.ambientLight;
		undoMoveButton.SetActive(false);
		enemyTurnText.gameObject.SetActive(false);
		InfoWindow.Hide();
		UnitWindow.Hide();
		HideArrows();
		hex.SetActive(false);
		hexSelect.SetActive(false);
		hexAttack.SetActive(false);
		arrowMoveEnd.SetActive(false);
		yield return null;
		// The input layers are registered one frame after start.
		MUI_Input.AddLayer("unit");
		MUI_Input.AddLayer("hex");
		MUI_Input.AddLayer("ground");
		// Seven further frames pass before the player's turn starts.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Gate.StartTurn(eParty.player);
		hex.renderer.material.SetColor("_TintColor",Map.GetMoveHexColor());
		ingameUI.SetActive(false);
		newTurnWindow.SetActive(true);
	}

	/// <summary>
	/// EndTurn does nothing while another action is running. Otherwise it plays every AI party,
	/// ends the turn in UnitManager and shows the new-turn window unless the victory screen is
	/// already up.
	/// </summary>
	public IEnumerator  EndTurn()
	{
		if (busy)
		{
			yield break;
		}
		ScrollManager.Cancel();
		CommandUnselect();
		endTurnButton.SetActive(false);
		// busy is set for the whole AI turn, so clicks made during it are ignored.
		busy = true;
		yield return StartCoroutine(AITurn());
		busy = false;
		UnitManager.EndTurn();
		endTurnButton.SetActive(true);
		if (!UI_Victory.shown)
		{
			ingameUI.SetActive(false);
			newTurnWindow.SetActive(true);
		}
	}

	public void  StartNewTurn()
	{
		// The mission is saved before its new turn starts.
		SaveLoadManager.SaveMission();
		Mission.StartTurn();
		Message.Hide();
	}

	public static bool  IsHeroSelected()
	{
		// Returns false when no manager exists yet, as well as when nothing is selected or the
		// selected unit is not a player hero.
		return instance != null && selected != null && selected.hero && selected.party == eParty.player;
	}

	/// <summary>
	/// Click handling works in two parts. On frames with no release, the object under the pointer
	/// is recorded. On a release, the release object is compared with the recorded one, and the
	/// action is chosen from the release object's tag.
	/// </summary>
	public void  Update()
	{
		if (busy)
		{
			return;
		}
		if (ScrollManager.Busy())
		{
			return;
		}
		// A drag cancels the pending click, so panning the camera never triggers a command.
		if (MUI_Input.drag)
		{
			downU = null;
			downGO = null;
		}
		if (MUI_Input.bUp)
		{
			if (downU != null && downGO == MUI_Input.hitObjectUp)
			{
				ProcessClickUnit(downU);
			}
			else
			{
				if (downGO == MUI_Input.hitObjectUp)
				{
					// A release on an object whose tag matches none of the hex tags unselects. A
					// release on nothing does nothing.
					if (MUI_Input.hitObjectUp != null && MUI_Input.hitObjectUp.tag == "hexMove")
					{
						ProcessHexMove(MUI_Input.hitObjectUp);
					}
					else
					{
						if (MUI_Input.hitObjectUp != null && MUI_Input.hitObjectUp.tag == "hexAttack")
						{
							ProcessHexAttack(MUI_Input.hitObjectUp);
						}
						else
						{
							if (MUI_Input.hitObjectUp != null && MUI_Input.hitObjectUp.tag == "hexHeal")
							{
								ProcessHexHeal(MUI_Input.hitObjectUp);
							}
							else
							{
								if (MUI_Input.hitObjectUp != null && MUI_Input.hitObjectUp.tag == "hexJoin")
								{
									ProcessHexJoin(MUI_Input.hitObjectUp);
								}
								else
								{
									if (MUI_Input.hitObjectUp != null)
									{
										CommandUnselect();
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (MUI_Input.hitObject != null)
			{
				if (MUI_Input.hitObject.tag == "hexScroll")
				{
					// A press on a scroll hex clears downGO, so the later release cannot start a
					// hex action.
					downGO = null;
				}
				else
				{
					ScrollManager.Cancel();
					// downU stays null when the pressed object has no Unit component. A release on
					// that object then goes down the hex-tag branch.
					downU = (Unit)MUI_Input.hitObject.GetComponent(typeof(Unit));
					downGO = MUI_Input.hitObject;
				}
			}
		}
	}

	public static void  Cancel()
	{
		instance.CancelNow();
	}

	/// <summary>
	/// Drops the pending preview and every marker, but keeps the selected unit.
	/// </summary>
	public void  CancelNow()
	{
		target = null;
		path = null;
		selectedHex = null;
		ClearHexes();
		HideArrows();
	}

	/// <summary>
	/// Clicking the selected unit again rebuilds its markers. Only a player unit gets move-attack
	/// markers in that case, and join markers are not rebuilt. Clicking another unit selects it
	/// only if it is alive and ready, and a neutral unit gets the selection ring but no markers.
	/// </summary>
	public void  ProcessClickUnit(Unit u)
	{
		if (busy)
		{
			return;
		}
		target = null;
		path = null;
		selectedHex = null;
		if (u == selected)
		{
			ClearHexes();
			UnitWindow.Show(selected);
			InfoWindow.Hide();
			HideArrows();
			BuildHexes();
			if (selected.party == eParty.player)
			{
				BuildHexesMoveAttack();
			}
			BuildHexesRange(selected.GetPos());
		}
		else
		{
			if (!u.IsAlive() || !u.IsReady())
			{
				return;
			}
			selected = u;
			u.Select();
			undoMoveButton.SetActive(false);
			hexSelect.SetActive(true);
			// The ring is parented to the unit so it follows it. Its local yaw is reset to zero so
			// it lines up with the grid.
			hexSelect.transform.parent = selected.transform;
			hexSelect.transform.localPosition = Vector3.zero;
			Vector3 angles = hexSelect.transform.localEulerAngles;
			angles.y = 0;
			hexSelect.transform.localEulerAngles = angles;
			HideArrows();
			ClearHexes();
			UnitWindow.Show(selected);
			HideArrows();
			if (u.party != eParty.neutral)
			{
				BuildHexes();
				BuildHexesMoveAttack();
				BuildHexesRange(selected.GetPos());
				BuildHexesJoin();
			}
		}
	}

	public void  ProcessHexAttack(GameObject go)
	{
		if (selected == null)
		{
			return;
		}
		// Markers named "A" are targets the unit can act on from where it stands. Any other name
		// holds the "x;y" cube coordinates of the hex the unit must move to first.
		if (go.name != "A")
		{
			ProcessHexAttackMove(go);
		}
		else
		{
			ProcessHexAttackSimple(go);
		}
	}

	public void  ProcessHexHeal(GameObject go)
	{
		if (selected == null)
		{
			return;
		}
		if (go.name != "A")
		{
			ProcessHexHealMove(go);
		}
		else
		{
			ProcessHexHealSimple(go);
		}
	}

	public void  CommandHeal()
	{
		undoMoveButton.SetActive(false);
		HideArrows();
		ClearHexes();
		InfoWindow.Hide();
		if (selected != null && target != null)
		{
			// Heal runs as a coroutine. target is cleared at once, so any later click needs a new
			// preview first.
			StartCoroutine(Heal(selected,target));
		}
		target = null;
	}

	public void  ProcessHexHealSimple(GameObject go)
	{
		if (selected == null)
		{
			return;
		}
		// The first click on a heal marker previews the heal, and a second click on the same
		// marker performs it.
		if (go == selectedHex)
		{
			CommandHeal();
		}
		else
		{
			selectedHex = go;
			// The target is whatever unit stands at the marker's world position, converted to cube
			// coordinates. With no unit there, selectedHex is still stored but no arrow appears.
			target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
			if (target == null)
			{
				return;
			}
			ClearHexesRange();
			HideArrows();
			path = null;
			ShowHealArrow(selected.transform.position);
		}
	}

	/// <summary>
	/// Same preview flow as ProcessHexAttackMove, but the confirmed action is a heal (action 1).
	/// </summary>
	public void  ProcessHexHealMove(GameObject go)
	{
		Vector3 v;
		if (selected == null)
		{
			return;
		}
		if (go == selectedHex)
		{
			StartCoroutine(CommandMoveAndAction(go,1));
		}
		else
		{
			selectedHex = go;
			HideArrows();
			UnitWindow.Show();
			// The marker name is turned back into cube coordinates, and z follows because cube
			// coordinates sum to zero. For example, "3;-1" gives x=3, y=-1, z=-2.
			string[] ss = go.name.Split(new char[]{';'});
			v = new Vector3(0,0,0);
			v.x = float.Parse(ss[0]);
			v.y = float.Parse(ss[1]);
			v.z = -v.x-v.y;
			path = Map.GetPath(selected.GetPos(),v,selected.type,selected.party);
			if (path == null)
			{
				selectedHex = null;
			}
			else
			{
				Vector3 pos = selected.transform.position + Vector3.up;
				int i;
				// Each arrow is placed at the previous step, raised to terrain height plus one,
				// and turned toward the next step with its pitch zeroed. Only min(path.Length,
				// arrowMove.Length) arrows are drawn, and i ends at that count.
				for (i=0; i < path.Length && i < arrowMove.Length; i++)
				{
					arrowMove[i].SetActive(true);
					arrowMove[i].transform.position = pos;
					Vector3 ap = arrowMove[i].transform.position;
					ap.y = Map.GetH(ap)+1;
					arrowMove[i].transform.position = ap;
					pos = Map.Cube2World(path[i])+Vector3.up;
					arrowMove[i].transform.LookAt(pos);
					Vector3 ae = arrowMove[i].transform.localEulerAngles;
					ae.x = 0;
					arrowMove[i].transform.localEulerAngles = ae;
					arrowsVisible = true;
				}
				arrowMoveEnd.SetActive(true);
				// The end marker goes on path[i-1], the last step an arrow was drawn to. With a
				// 5-step path and 3 arrows, that is path[2].
				arrowMoveEnd.transform.position = Map.Cube2World(path[i-1])+Vector3.up;
				ClearHexesRange();
				target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
				ShowHealArrow(pos);
			}
		}
	}

	public void  ProcessHexAttackSimple(GameObject go)
	{
		if (selected == null)
		{
			return;
		}
		if (go == selectedHex)
		{
			CommandAttack();
		}
		else
		{
			selectedHex = go;
			target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
			if (target == null)
			{
				return;
			}
			ClearHexesRange();
			HideArrows();
			path = null;
			ShowAttackArrow(selected.transform.position);
		}
	}

	/// <summary>
	/// First click: find the path to the hex stored in the marker's name, draw it, and preview the
	/// attack from its end. Second click: move, then attack (action 0).
	/// </summary>
	public void  ProcessHexAttackMove(GameObject go)
	{
		Vector3 v;
		if (selected == null)
		{
			return;
		}
		if (go == selectedHex)
		{
			StartCoroutine(CommandMoveAndAction(go,0));
		}
		else
		{
			selectedHex = go;
			HideArrows();
			UnitWindow.Show();
			string[] ss = go.name.Split(new char[]{';'});
			v = new Vector3(0,0,0);
			v.x = float.Parse(ss[0]);
			v.y = float.Parse(ss[1]);
			v.z = -v.x-v.y;
			path = Map.GetPath(selected.GetPos(),v,selected.type,selected.party);
			if (path == null)
			{
				selectedHex = null;
			}
			else
			{
				Vector3 pos = selected.transform.position+Vector3.up;
				int i;
				for (i=0; i < path.Length && i < arrowMove.Length; i++)
				{
					arrowMove[i].SetActive(true);
					arrowMove[i].transform.position = pos;
					Vector3 ap = arrowMove[i].transform.position;
					ap.y = Map.GetH(ap) + 1;
					arrowMove[i].transform.position = ap;
					pos = Map.Cube2World(path[i]) + Vector3.up;
					arrowMove[i].transform.LookAt(pos);
					Vector3 ae = arrowMove[i].transform.localEulerAngles;
					ae.x = 0;
					arrowMove[i].transform.localEulerAngles = ae;
					arrowsVisible = true;
				}
				arrowMoveEnd.SetActive(true);
				arrowMoveEnd.transform.position = Map.Cube2World(path[i-1])+Vector3.up;
				ClearHexesRange();
				target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
				ShowAttackArrow(pos);
			}
		}
	}

	/// <summary>
	/// The first click previews a merge with the neighbour. The second performs
	/// target.Join(selected) and then clears the selection completely, because selected no longer
	/// acts on its own.
	/// </summary>
	public void  ProcessHexJoin(GameObject go)
	{
		if (selected == null)
		{
			return;
		}
		if (go == selectedHex)
		{
			HideArrows();
			ClearHexes();
			InfoWindow.Hide();
			UnitWindow.Hide();
			hexSelect.transform.parent = null;
			hexSelect.SetActive(false);
			if (selected != null && target != null)
			{
				target.Join(selected);
			}
			target = null;
			selected = null;
		}
		else
		{
			selectedHex = go;
			target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
			if (target == null)
			{
				return;
			}
			HideArrows();
			ShowJoinArrow();
		}
	}

	/// <summary>
	/// Pooled markers are only hidden so they can be reused. Join markers are destroyed and the
	/// array nulled, because BuildHexesJoin allocates a new one.
	/// </summary>
	public void  ClearHexes()
	{
		if (hexes != null)
		{
			foreach (GameObject j in hexes)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
		if (hexesH != null)
		{
			foreach (GameObject j in hexesH)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
		if (hexesAM != null)
		{
			foreach (GameObject j in hexesAM)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
		if (hexesR != null)
		{
			foreach (GameObject j in hexesR)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
		if (hexesJ != null)
		{
			foreach (GameObject j in hexesJ)
			{
				GameObject.Destroy(j);
			}
			hexesJ = null;
		}
	}

	/// <summary>
	/// The template is hidden before cloning, so every pooled copy starts inactive. Occupied hexes
	/// leave their marker hidden, and moves beyond the 128th are not shown.
	/// </summary>
	public void  BuildHexes()
	{
		if (selected == null)
		{
			return;
		}
		if (hexes == null)
		{
			hexes = new GameObject[128];
			hex.SetActive(false);
			int i;
			for (i=0; i < hexes.Length; i++)
			{
				hexes[i] = (GameObject)GameObject.Instantiate(hex,Vector3.zero,hex.transform.rotation);
			}
		}
		Vector3[] moves = Map.HexesToMove(selected.GetPos(), selected.type, selected.MoveRange(), selected.party);
		if (moves == null)
		{
			return;
		}
		int k;
		for (k=0; k < moves.Length && k < hexes.Length; k++)
		{
			if (IsFree(moves[k]))
			{
				hexes[k].transform.position = Map.Cube2World(moves[k]);
				Vector3 hp = hexes[k].transform.position;
				// Markers sit one unit above the terrain height at their hex.
				hp.y = Map.GetH(hp) + 1;
				hexes[k].transform.position = hp;
				hexes[k].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Only a player unit that can still act gets join markers. These are placed on each unit from
	/// the range 1 to 1 query that passes CanJoin.
	/// </summary>
	public void  BuildHexesJoin()
	{
		if (selected == null || selected.party != eParty.player || !selected.CanDoSomething())
		{
			return;
		}
		Unit[] friends = UnitManager.GetUnitsInRange(selected.pos, 1, 1, selected.party, false, false);
		if (friends == null)
		{
			return;
		}
		friends = System.Array.FindAll(friends, f => f.CanJoin(selected));
		hexesJ = new GameObject[friends.Length];
		for (int i = 0; i < friends.Length; i++)
		{
			hexesJ[i] = (GameObject)GameObject.Instantiate(hexJoin, friends[i].transform.position, hexJoin.transform.rotation);
			hexesJ[i].SetActive(true);
		}
	}
	
	/// <summary>
	/// Works like BuildHexesMoveAttack, but collects heal candidates from GetUnitsForHealing and
	/// uses the heal marker pool.
	/// </summary>
	public void  BuildHexesMoveHeal()
	{
		if (!selected.CanDoSomething() || selected.party != eParty.player)
		{
			return;
		}
		Vector3[] moveHex;
		int i;
		// Candidate standing hexes: index 0 is the current position, followed by every reachable
		// hex when the unit can both move and act. Otherwise the current position is the only
		// candidate.
		if (selected.CanMoveAndAttack())
		{
			moveHex = Map.HexesToMove(selected.GetPos(), selected.type, selected.MoveRange(), selected.party);
			if (moveHex != null && moveHex.Length > 0)
			{
				Vector3[] tmp = moveHex;
				moveHex = new Vector3[tmp.Length+1];
				for (i=0; i < tmp.Length; i++)
				{
					moveHex[i+1] = tmp[i];
				}
			}
		}
		else
		{
			moveHex = new Vector3[1];
		}
		if (moveHex == null || moveHex.Length < 1)
		{
			moveHex = new Vector3[1];
		}
		moveHex[0] = selected.GetPos();
		Unit[] friends = UnitManager.GetUnitsForHealing(selected.pos,selected.attackRange,selected.party);
		// u is sized to the total unit count so it can hold every distinct candidate. Its first k
		// entries are the ones reachable without moving.
		Unit[] u = new Unit[UnitManager.CountAllUnits()];
		int k = 0;
		if (friends != null)
		{
			k = friends.Length;
		}
		int count;
		for (count=0; count < k; count++)
		{
			u[count] = friends[count];
		}
		Vector3[] targetHex = new Vector3[u.Length];
		Vector3 old = selected.GetPos();
		// The unit's position is set to each free candidate for the query and restored after the
		// loop. A unit is recorded once, together with the first candidate hex from which it was
		// found.
		foreach (Vector3 j in moveHex)
		{
			if (IsFree(j))
			{
				selected.SetPos(j);
				Unit[] l = UnitManager.GetUnitsForHealing(j,selected.attackRange,selected.party);
				if (l != null && l.Length > 0)
				{
					foreach (Unit v in l)
					{
						if (!IsInTable(v,u))
						{
							u[count] = v;
							targetHex[count] = j;
							count++;
						}
					}
				}
			}
		}
		selected.SetPos(old);
		if (count < 1)
		{
			return;
		}
		if (hexesH == null || hexesH.Length < count)
		{
			// Resize keeps the existing markers and fills the new slots with null. Only those null
			// slots are instantiated.
			System.Array.Resize(ref hexesH, Mathf.Max(32, count));
			hexAttack.SetActive(false);
			int n;
			for (n=0; n < hexesH.Length; n++)
			{
				if (!hexesH[n]) hexesH[n] = (GameObject)GameObject.Instantiate(hexHeal,Vector3.zero,hexHeal.transform.rotation);
			}
		}
		for (i=0; i < count; i++)
		{
			hexesH[i].transform.position = Map.Cube2World(u[i].GetPos());
			Vector3 hp = hexesH[i].transform.position;
			hp.y = Map.GetH(hp) + 1.1f;
			hexesH[i].transform.position = hp;
			hexesH[i].SetActive(true);
			// Entries below k need no move and are named "A". The others get the "x;y" of their
			// standing hex, so a target reached from (2,-1,-1) gets "2;-1".
			if (i < k)
			{
				hexesH[i].name = "A";
			}
			else
			{
				hexesH[i].name = string.Empty + targetHex[i].x + ";" + targetHex[i].y;
			}
			// The marker's layer depends on whether the selected unit belongs to the player.
			if (selected.party != eParty.player)
			{
				hexesH[i].layer = 1;
			}
			else
			{
				hexesH[i].layer = 9;
			}
		}
	}

	/// <summary>
	/// An attack value below zero marks a healer, which gets heal markers instead. A value from 0
	/// up to but not including 1 gets no markers. The steps below match BuildHexesMoveHeal, using
	/// GetUnitsInRange with the unit's minimum and maximum attack range.
	/// </summary>
	public void  BuildHexesMoveAttack()
	{
		if (selected == null || !selected.CanAttack())
		{
			return;
		}
		if (selected.attack < 0)
		{
			BuildHexesMoveHeal();
			return;
		}
		if (selected.attack < 1)
		{
			return;
		}
		Vector3[] moveHex;
		int i;
		if (selected.CanMoveAndAttack())
		{
			moveHex = Map.HexesToMove(selected.GetPos(), selected.type, selected.MoveRange(), selected.party);
			if (moveHex != null && moveHex.Length > 0)
			{
				Vector3[] tmp = moveHex;
				moveHex = new Vector3[tmp.Length+1];
				for (i=0; i < tmp.Length; i++)
				{
					moveHex[i+1] = tmp[i];
				}
			}
		}
		else
		{
			moveHex = new Vector3[1];
		}
		if (moveHex == null || moveHex.Length < 1)
		{
			moveHex = new Vector3[1];
		}
		moveHex[0] = selected.GetPos();
		Unit[] targets = UnitManager.GetUnitsInRange(selected.pos, selected.attackRangeMin, selected.attackRange, selected.party, !selected.mortar, true);
		Unit[] u = new Unit[UnitManager.GetAllUnits().Length];
		int k = 0;
		if (targets != null)
		{
			k = targets.Length;
		}
		int count;
		for (count=0; count < k; count++)
		{
			u[count] = targets[count];
		}
		Vector3[] targetHex = new Vector3[u.Length];
		Vector3 old = selected.GetPos();
		foreach (Vector3 j in moveHex)
		{
			if (IsFree(j))
			{
				selected.SetPos(j);
				Unit[] l = UnitManager.GetUnitsInRange(j, selected.attackRangeMin, selected.attackRange, selected.party, !selected.mortar, true);
				if (l != null && l.Length > 0)
				{
					foreach (Unit v in l)
					{
						if (!IsInTable(v,u))
						{
							u[count] = v;
							targetHex[count] = j;
							count++;
						}
					}
				}
			}
		}
		selected.SetPos(old);
		if (count < 1)
		{
			return;
		}
		if (hexesAM == null || hexesAM.Length < count)
		{
			System.Array.Resize(ref hexesAM, Mathf.Max(32, count));
			hexAttack.SetActive(false);
			int n;
			for (n=0; n < hexesAM.Length; n++)
			{
				if (!hexesAM[n]) hexesAM[n] = (GameObject)GameObject.Instantiate(hexAttack,Vector3.zero,hex.transform.rotation);
			}
		}
		for (i=0; i < count; i++)
		{
			hexesAM[i].transform.position = Map.Cube2World(u[i].GetPos());
			Vector3 hp = hexesAM[i].transform.position;
			hp.y = Map.GetH(hp) + 1.1f;
			hexesAM[i].transform.position = hp;
			hexesAM[i].SetActive(true);
			if (i < k)
			{
				hexesAM[i].name = "A";
			}
			else
			{
				hexesAM[i].name = string.Empty + targetHex[i].x + ";" + targetHex[i].y;
			}
			if (selected.party != eParty.player)
			{
				hexesAM[i].layer = 1;
			}
			else
			{
				hexesAM[i].layer = 9;
			}
		}
	}

	/// <summary>
	/// Checks by reference with a linear scan. A null array counts as not found.
	/// </summary>
	private bool  IsInTable(Unit u, Unit[] a)
	{
		if (a == null)
		{
			return false;
		}
		foreach (Unit j in a)
		{
			if (j == u)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hides only the attack and heal markers, leaving move, range and join markers as they are.
	/// </summary>
	public void  ClearHexesAttack()
	{
		if (hexesH != null)
		{
			foreach (GameObject j in hexesH)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
		if (hexesAM != null)
		{
			foreach (GameObject j in hexesAM)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
	}

	public void  ClearHexesRange()
	{
		if (hexesR != null)
		{
			foreach (GameObject j in hexesR)
			{
				if (j.activeSelf)
				{
					j.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// The position is passed in so ProcessHexMove can preview the attack range from the end of a
	/// planned path. Marker i matches vR[i], and a hex is shown only if its terrain allows attacks
	/// and, for a unit that is not a mortar, it is visible from pos.
	/// </summary>
	public void  BuildHexesRange(Vector3 pos)
	{
		ClearHexesRange();
		if (selected == null || !selected.CanAttack() || !selected.CanDoSomething())
		{
			return;
		}
		Vector3[] vR = Map.HexesInRanges(pos,selected.attackRangeMin,selected.attackRange);
		if (vR == null)
		{
			return;
		}
		int i;
		if (hexesR == null)
		{
			hexesR = new GameObject[256];
			hexRange.SetActive(false);
			int j;
			for (j=0; j < hexesR.Length; j++)
			{
				hexesR[j] = (GameObject)GameObject.Instantiate(hexRange,Vector3.zero,hex.transform.rotation);
			}
		}
		for (i=0; i < vR.Length && i < hexesR.Length; i++)
		{
			// canAttack is indexed by the terrain value stored at the hex.
			if (Map.canAttack[(int)Map.Get(vR[i])] > 0)
			{
				if (selected.mortar || Map.IsVisible(pos,vR[i]))
				{
					hexesR[i].transform.position = Map.Cube2World(vR[i]);
					Vector3 hp = hexesR[i].transform.position;
					hp.y = Map.GetH(hp) + 1;
					hexesR[i].transform.position = hp;
					hexesR[i].SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// A hex is free only when it is valid on the map and no unit stands on it.
	/// </summary>
	public bool  IsFree(Vector3 pos)
	{
		if (!Map.IsValid(pos))
		{
			return false;
		}
		Unit u = UnitManager.GetUnitAt(pos);
		return u == null;
	}

	/// <summary>
	/// The first click on a move hex previews the path. The second click on the same hex starts
	/// CommandMove.
	/// </summary>
	public void  ProcessHexMove(GameObject h)
	{
		InfoWindow.Hide();
		if (selected != null)
		{
			if (h == selectedHex)
			{
				StartCoroutine(CommandMove());
			}
			else
			{
				selectedHex = h;
				HideArrows();
				UnitWindow.Show();
				path = Map.GetPath(selected.GetPos(),Map.World2Cube(h.transform.position),selected.type,selected.party);
				if (path == null)
				{
					selectedHex = null;
				}
				else
				{
					Vector3 pos = selected.transform.position + Vector3.up;
					int i;
					for (i=0; i < path.Length && i < arrowMove.Length; i++)
					{
						arrowMove[i].SetActive(true);
						arrowMove[i].transform.position = pos;
						Vector3 ap = arrowMove[i].transform.position;
						ap.y = Map.GetH(ap) + 1;
						arrowMove[i].transform.position = ap;
						pos = Map.Cube2World(path[i]) + Vector3.up;
						arrowMove[i].transform.LookAt(pos);
						Vector3 ae = arrowMove[i].transform.localEulerAngles;
						ae.x = 0;
						arrowMove[i].transform.localEulerAngles = ae;
						arrowsVisible = true;
					}
					arrowMoveEnd.SetActive(true);
					arrowMoveEnd.transform.position = Map.Cube2World(path[i-1]) + Vector3.up;
					// After the preview, range markers are redrawn from the path's end for a unit
					// that can move and attack. For any other unit they are hidden.
					if (selected.CanMoveAndAttack())
					{
						BuildHexesRange(path[i-1]);
					}
					else
					{
						ClearHexesRange();
					}
				}
			}
		}
	}

	/// <summary>
	/// Places the heal arrow on the target and hides the info window.
	/// </summary>
	public void  ShowHealArrow(Vector3 arrowPos)
	{
		if (target == null)
		{
			return;
		}
		arrowHeal.SetActive(true);
		arrowHeal.transform.position = target.transform.position;
		InfoWindow.Hide();
	}

	/// <summary>
	/// Predicts the attack result as base damage × shield or armour × height × charge × pikeman,
	/// and lists every modifier that is not neutral. For example, 20 × 0.8 × 1.25 × 1 × 1 = 20,
	/// shown as shield -20% and height +25%.
	/// </summary>
	public void  ShowAttackArrow(Vector3 arrowPos)
	{
		float uD;
		float uS;
		float uH;
		float uP;
		if (target == null)
		{
			return;
		}
		arrowAttack.SetActive(true);
		arrowAttack.transform.position = target.transform.position;
		uD = selected.GetUnitDamage(target);
		uH = target.GetHeigthMul(selected);
		float uC;
		// A cavalry unit with a planned path gets its charge from the path's straight run.
		// Otherwise the unit's own charge multiplier is used.
		if (path != null && selected.type == eUnitType.calvary)
		{
			uC = CalculateChargeMulFromPath();
		}
		else
		{
			uC = selected.GetChargeMul(target);
		}
		// A charge above 1 sets the shield/armour factor to 1. Otherwise a ranged attacker (range
		// above 1) meets the target's shield, and a melee attacker meets its armour.
		if (uC > 1)
		{
			uS = 1;
		}
		else
		{
			if (selected.attackRange > 1)
			{
				uS = target.GetShieldMul(selected);
			}
			else
			{
				uS = target.GetArmorMul(selected);
			}
		}
		uP = selected.GetPikemanMul(target);
		string txt = Trl.Get("tFightResult");
		if (uS < 1)
		{
			txt += "\n" + Trl.Get("tShieldBonus") + ": -" + Mathf.Round((1 - uS) * 100) + "%";
		}
		if (uH > 1)
		{
			txt += "\n" + Trl.Get("tHeigthBonus") + ": +" + Mathf.Round((uH - 1) * 100) + "%";
		}
		if (uH < 1)
		{
			txt += "\n" + Trl.Get("tHeigthBonus") + ": " + Mathf.Round((uH - 1) * 100) + "%";
		}
		if (uC > 1)
		{
			txt += "\n" + Trl.Get("tChargeBonus") + ": +" + Mathf.Round((uC - 1) * 100) + "%";
		}
		// A charge below 1 is shown under the pikeman label as a penalty.
		if (uC < 1)
		{
			txt += "\n" + Trl.Get("tPikemanBonus") + ": -" + Mathf.Round((1 - uC) * 100) + "%";
		}
		if (uP > 1)
		{
			txt += "\n" + Trl.Get("tPikemanBonus") + ": +" + Mathf.Round((uP - 1) * 100) + "%";
		}
		uD = uD * uS;
		uD = uD * uH;
		uD = uD * uC;
		uD = uD * uP;
		float uOHP = target.HP;
		float uNHP = Mathf.Max(0,target.HP-uD);
		int uOC = target.count;
		// Survivors are the remaining HP share of the maximum count, rounded up. With 50 HP, 20
		// damage, max HP 100 and max count 10, that gives ceil(30/100×10)=3, so a unit of 5 shows
		// -2 men.
		int uNC = (int)Mathf.Ceil(uNHP / target.GetMaxHP() * target.GetMaxCount());
		txt += "\n" + Trl.Get("tHP") + ": -" + Mathf.Round(uOHP - uNHP);
		if (uOC - uNC > 0)
		{
			txt += "\n" + Trl.Get("tMen") + ": -" + (uOC - uNC);
		}
		InfoWindow.Show(txt);
	}

	/// <summary>
	/// Returns 0.3 against pikemen and 1 when the target's terrain blocks charges. Otherwise each
	/// earlier step that points the same way as the final step into the target adds 0.8 the first
	/// time and 0.4 after that. The loop stops once the total reaches 2.4. For a straight
	/// three-step run: 1 → 1.8 → 2.2 → 2.6.
	/// </summary>
	public float  CalculateChargeMulFromPath()
	{
		if (target.type == eUnitType.pikeman)
		{
			return 0.3f;
		}
		if (Map.blockCharge[(int)Map.Get(target.pos)] > 0)
		{
			return 1;
		}
		// Lch lists the start, then every path step, then the target, so step directions can be
		// taken as differences between neighbouring entries.
		Vector3[] Lch = new Vector3[path.Length + 2];
		Lch[path.Length + 1] = target.GetPos();
		Lch[0] = selected.GetPos();
		int i;
		for (i=0; i < path.Length; i++)
		{
			Lch[i+1] = path[i];
		}
		float uC = 1;
		i = path.Length+1;
		Vector3 init = Lch[i] - Lch[i-1];
		while (i > 1 && uC < 2.4f)
		{
			if (init == Lch[i-1] - Lch[i-2])
			{
				uC += uC <= 1 ? 0.8f : 0.4f;
			}
			i--;
		}
		return uC;
	}

	/// <summary>
	/// Reuses the attack arrow, raised above the selected unit and pointing at the unit it will
	/// merge into.
	/// </summary>
	public void  ShowJoinArrow()
	{
		if (target == null)
		{
			return;
		}
		arrowAttack.SetActive(true);
		arrowAttack.transform.position = selected.transform.position + Vector3.up;
		arrowAttack.transform.LookAt(target.transform.position);
		string txt = Trl.Get("tMergeUnits");
		InfoWindow.Show(txt);
	}

	public void  HideArrows()
	{
		arrowsVisible = false;
		arrowAttack.SetActive(false);
		arrowHeal.SetActive(false);
		arrowMoveEnd.SetActive(false);
		foreach (GameObject j in arrowMove)
		{
			j.SetActive(false);
		}
	}

	public IEnumerator  CommandMove()
	{
		// Units outside the player party cannot be moved by the player.
		if (selected != null && selected.party != eParty.player)
		{
			yield break;
		}
		HideArrows();
		ClearHexes();
		selectedHex = null;
		if (selected != null && path != null)
		{
			// busy must be set before PrepareUndoMove starts. That coroutine stores the undo state
			// right away, then waits until busy clears before showing the undo button, so the
			// button appears only after the move ends.
			busy = true;
			StartCoroutine(PrepareUndoMove());
			undoMoveButton.SetActive(false);
			hexSelect.SetActive(false);
			yield return StartCoroutine(selected.Move(path));
			busy = false;
			HideArrows();
			// The move may have removed the selection, so markers are rebuilt only when a unit is
			// still selected.
			if (selected != null)
			{
				InfoWindow.Hide();
				UnitWindow.Show(selected);
				hexSelect.SetActive(true);
				BuildHexes();
				BuildHexesMoveAttack();
				BuildHexesRange(selected.GetPos());
				BuildHexesJoin();
			}
		}
	}

	/// <summary>
	/// Moves along the previewed path, then attacks (action 0) or heals (any other value). The
	/// target is looked up again from the marker before moving. Unlike CommandMove, no undo is
	/// prepared here.
	/// </summary>
	public IEnumerator  CommandMoveAndAction(GameObject go, int action)
	{
		if (selected != null && selected.party != eParty.player)
		{
			yield break;
		}
		target = UnitManager.GetUnitAt(Map.World2Cube(go.transform.position));
		HideArrows();
		ClearHexes();
		if (selected != null && path != null)
		{
			busy = true;
			undoMoveButton.SetActive(false);
			hexSelect.SetActive(false);
			yield return StartCoroutine(selected.Move(path));
			busy = false;
			HideArrows();
			if (selected != null)
			{
				InfoWindow.Hide();
				UnitWindow.Show(selected);
				hexSelect.SetActive(true);
			}
			if (action == 0)
			{
				CommandAttack();
			}
			else
			{
				CommandHeal();
			}
		}
	}

	/// <summary>
	/// Hides the undo button through the static instance.
	/// </summary>
	public static void  ClearUndoMove()
	{
		instance.undoMoveButton.SetActive(false);
	}

	public IEnumerator  PrepareUndoMove()
	{
		// Undo is not offered during the tutorial.
		if (Tutorial.tutorial)
		{
			yield break;
		}
		selected.PrepareUndoMove();
		while (busy)
		{
			yield return null;
		}
		undoMoveButton.SetActive(true);
	}

	/// <summary>
	/// Returns the selected unit to its stored position and rebuilds its move, attack and range
	/// markers. Join markers are not rebuilt.
	/// </summary>
	public void  UndoMove()
	{
		undoMoveButton.SetActive(false);
		InfoWindow.Hide();
		HideArrows();
		ClearHexes();
		if (selected != null)
		{
			selected.UndoMove();
			BuildHexes();
			BuildHexesMoveAttack();
			BuildHexesRange(selected.GetPos());
		}
	}

	public void  CommandAttack()
	{
		undoMoveButton.SetActive(false);
		HideArrows();
		ClearHexes();
		InfoWindow.Hide();
		if (selected != null && target != null)
		{
			StartCoroutine(Fight(selected,target));
		}
		target = null;
	}

	/// <summary>
	/// The attack animation runs without being awaited. Input is blocked for the attacker's attack
	/// time instead, then the attacker's move and join markers are rebuilt, or the selection is
	/// dropped if it died.
	/// </summary>
	public IEnumerator  Fight(Unit attacker, Unit defender)
	{
		StartCoroutine(attacker.Attack(defender));
		busy = true;
		hexSelect.SetActive(false);
		yield return new WaitForSeconds(attacker.GetAttackTime(defender));
		busy = false;
		if (selected != null)
		{
			UnitWindow.Show(selected);
			if (!selected.IsAlive())
			{
				CommandUnselect();
				yield break;
			}
			hexSelect.SetActive(true);
			HideArrows();
			BuildHexes();
			BuildHexesJoin();
		}
	}

	public IEnumerator  Heal(Unit attacker, Unit defender)
	{
		// A heal blocks input for a fixed one second instead of a time taken from the unit.
		busy = true;
		StartCoroutine(attacker.HealOther(defender));
		hexSelect.SetActive(false);
		yield return new WaitForSeconds(1);
		busy = false;
		if (selected != null)
		{
			UnitWindow.Show(selected);
			if (!selected.IsAlive())
			{
				CommandUnselect();
				yield break;
			}
			hexSelect.SetActive(true);
			HideArrows();
			BuildHexes();
			BuildHexesJoin();
		}
	}

	public static void  Unselect()
	{
		instance.CommandUnselect();
	}

	public void  CommandUnselect()
	{
		HideArrows();
		ClearHexes();
		undoMoveButton.SetActive(false);
		hexSelect.SetActive(false);
		selected = null;
		target = null;
		InfoWindow.Hide();
		UnitWindow.Hide();
	}

	public void  CenterOnSelected()
	{
		if (selected != null)
		{
			CameraMove.LookAt(selected.transform.position);
		}
	}

	/// <summary>
	/// dir is wrapped into 0–5 (for example, -1 becomes 5 and 7 becomes 1), and the unit turns
	/// toward a point five times that direction vector away on the ground plane.
	/// </summary>
	public void  TurnSelected(int dir)
	{
		if (dir < 0)
		{
			dir += 6;
		}
		dir %= 6;
		Vector3[] v = new Vector3[6];
		v[0] = new Vector3(1, 0, 0);
		v[1] = new Vector3(1, 0, -2);
		v[2] = new Vector3(-1, 0, -2);
		v[3] = new Vector3(-1, 0, 0);
		v[4] = new Vector3(-1, 0, 2);
		v[5] = new Vector3(1, 0, 2);
		if (selected == null)
		{
			return;
		}
		selected.TurnTo(selected.transform.position + v[dir] * 5);
	}

	/// <summary>
	/// Plays the rage, friend and enemy parties in that order, one unit at a time, each waiting for
	/// the previous to finish. The camera position is saved first and restored one second after the
	/// player's turn starts.
	/// </summary>
	public IEnumerator  AITurn()
	{
		CameraMove.SavePos();
		Gate.StartTurn(eParty.rage);
		undoMoveButton.SetActive(false);
		ingameUI.SetActive(false);
		enemyTurnText.gameObject.SetActive(true);
		Unit[] u = UnitManager.GetUnits(eParty.rage);
		int ie = 1;
		if (u != null)
		{
			foreach (Unit k in u)
			{
				enemyTurnText.text = Trl.Get("tRageTurn") + "\n" + ie + " / " + u.Length;
				ie += 1;
				yield return StartCoroutine(UnitTurn(k));
				TurnToBiggestThread(k);
			}
		}
		Gate.StartTurn(eParty.friend);
		u = UnitManager.GetUnits(eParty.friend);
		if (u != null)
		{
			int i = 0;
			while (i < u.Length)
			{
				Unit j = u[i];
				enemyTurnText.text = Trl.Get("tFriendTurn") + "\n" + (i+1) + " / " + u.Length;
				yield return StartCoroutine(UnitTurn(j));
				TurnToBiggestThread(j);
				// For friend and enemy units, the nearest visible later unit is swapped into the
				// next slot, so the camera moves between nearby units. The rage list keeps its
				// order.
				int m = FindNearerst(u,i);
				if (m > i+1)
				{
					Unit n = u[m];
					u[m] = u[i+1];
					u[i+1] = n;
				}
				i++;
			}
		}
		// Visibility is refreshed before the enemy party plays.
		UnitManager.UpdateVisibility();
		Gate.StartTurn(eParty.enemy);
		u = UnitManager.GetUnits(eParty.enemy);
		if (u != null)
		{
			int i = 0;
			while (i < u.Length)
			{
				Unit j = u[i];
				enemyTurnText.text = Trl.Get("tEnemyTurn") + "\n" + (i+1) + " / " + u.Length;
				yield return StartCoroutine(UnitTurn(j));
				TurnToBiggestThread(j);
				int m = FindNearerst(u,i);
				if (m > i+1)
				{
					Unit n = u[m];
					u[m] = u[i+1];
					u[i+1] = n;
				}
				i++;
			}
		}
		enemyTurnText.gameObject.SetActive(false);
		Gate.StartTurn(eParty.player);
		UnitManager.GetUnitByID(1);
		yield return new WaitForSeconds(1);
		CameraMove.RestorePos();
	}

	/// <summary>
	/// Returns the index of the nearest visible unit after index by squared distance, or -1 when
	/// index is out of range, is the last entry, or no later unit is closer than 10000.
	/// </summary>
	public virtual int FindNearerst(Unit[] u, int index)
	{
		if (index < 0 || index >= u.Length - 1)
		{
			return -1;
		}
		int k = -1;
		int dkm = 10000;
		int i;
		for (i=index+1; i < u.Length; i++)
		{
			if (!u[i].IsVisible())
			{
				continue;
			}
			float q = (u[index].transform.position - u[i].transform.position).sqrMagnitude;
			if (q < dkm)
			{
				dkm = (int)q;
				k = i;
			}
		}
		return k;
	}

	/// <summary>
	/// The unit moves only when the unit returned by FindNearestUnit is within its view range. It
	/// goes to the free reachable hex farthest from that unit. Its current hex always counts as a
	/// candidate, and ties keep the earlier candidate.
	/// </summary>
	public IEnumerator  CivilTurn(Unit u)
	{
		Unit closestEnemy = UnitManager.FindNearestUnit(u.GetPos(),u.type,u.party,true);
		if (closestEnemy == null)
		{
			yield break;
		}
		if (Map.Distance(closestEnemy.GetPos(),u.GetPos()) > u.viewRange)
		{
			yield break;
		}
		bool lookAt = u.IsVisible();
		Vector3[] tmp = Map.HexesToMove(u.GetPos(),u.type,u.MoveRange(),u.party);
		Vector3[] aPos;
		int i;
		if (tmp != null)
		{
			aPos = new Vector3[tmp.Length+1];
			for (i=0; i < tmp.Length; i++)
			{
				aPos[i+1] = tmp[i];
			}
		}
		else
		{
			aPos = new Vector3[1];
		}
		aPos[0] = u.GetPos();
		Vector3 bestPos = aPos[0];
		// Starts at -1 so that the current position is always accepted before any other candidate.
		float maxEnemyDistance = -1;
		for (i=0; i < aPos.Length; i++)
		{
			if (IsFree(aPos[i]) || i == 0)
			{
				Vector3 p = aPos[i];
				int dist = Map.Distance(p,closestEnemy.GetPos());
				Debug.Log(dist > maxEnemyDistance);
				if (dist > maxEnemyDistance)
				{
					bestPos = p;
					maxEnemyDistance = dist;
				}
			}
		}
		if (bestPos != u.GetPos())
		{
			Vector3[] steps = Map.GetPath(u.GetPos(),bestPos,u.type,u.party);
			if (steps == null)
			{
				yield break;
			}
			if (lookAt)
			{
				// The camera aims 70% of the way from the unit toward its destination.
				CameraMove.LookAt(u.transform.position * 0.3f + 0.7f * Map.Cube2World(bestPos));
			}
			Debug.Log("MOVING");
			yield return StartCoroutine(u.Move(steps));
		}
	}

	/// <summary>
	/// The unit stops at the first candidate hex, its current one checked first, from which
	/// GetUnitsForHealing returns someone. It moves there and heals the first result. With no such
	/// hex, it walks toward a healing candidate or the nearest unit.
	/// </summary>
	public IEnumerator  HealerTurn(Unit u)
	{
		bool lookAt = u.IsVisible();
		Vector3[] tmp = Map.HexesToMove(u.GetPos(),u.type,u.MoveRange(),u.party);
		Vector3[] aPos;
		int i;
		if (tmp != null)
		{
			aPos = new Vector3[tmp.Length+1];
			for (i=0; i < tmp.Length; i++)
			{
				aPos[i+1] = tmp[i];
			}
		}
		else
		{
			aPos = new Vector3[1];
		}
		aPos[0] = u.GetPos();
		Vector3 bestPos = aPos[0];
		Unit target = null;
		Vector3 p = Vector3.zero;
		for (i=0; i < aPos.Length; i++)
		{
			if (IsFree(aPos[i]) || i == 0)
			{
				p = aPos[i];
				u.SetPos(aPos[i]);
				Unit[] l = UnitManager.GetUnitsForHealing(p,u.attackRange,u.party);
				if (l != null && l.Length > 0)
				{
					target = l[0];
					bestPos = p;
					break;
				}
			}
		}
		// The unit's real position is restored after the candidate checks.
		u.SetPos(aPos[0]);
		if (target)
		{
			if (bestPos != u.GetPos())
			{
				Vector3[] steps = Map.GetPath(u.GetPos(),bestPos,u.type,u.party);
				if (steps == null)
				{
					yield break;
				}
				if (lookAt)
				{
					CameraMove.LookAt(u.transform.position * 0.3f + 0.7f * Map.Cube2World(bestPos));
				}
				yield return StartCoroutine(u.Move(steps));
			}
			if (lookAt)
			{
				CameraMove.LookAt((u.transform.position + target.transform.position) / 2);
			}
			yield return StartCoroutine(u.HealOther(target));
		}
		else
		{
			// p here holds the last candidate examined in the loop above, and the wider range of
			// 22 looks further afield for someone to walk toward.
			Unit[] l = UnitManager.GetUnitsForHealing(p,22,u.party);
			if (l != null)
			{
				target = l[0];
			}
			else
			{
				target = UnitManager.FindNearestUnit(u.GetPos(),u.type,u.party,false);
			}
			if (target == null)
			{
				target = UnitManager.FindNearestUnit(u.GetPos(),u.type,u.party,true);
			}
			if (target)
			{
				Vector3[] steps = Map.GetPath(u.GetPos(),target.GetPos(),u.type,u.party);
				if (steps == null)
				{
					yield break;
				}
				if (lookAt && steps != null && steps.Length > 0)
				{
					CameraMove.LookAt(u.transform.position * 0.5f + 0.5f * Map.Cube2World(steps[Mathf.Min(2,steps.Length - 1)]));
				}
				yield return StartCoroutine(u.Move(steps));
			}
		}
	}

	/// <summary>
	/// Picks the behaviour from attack: below zero heals, zero flees, above zero fights. Units that
	/// cannot move and attack, or that have a range above 4, first try to strike from where they
	/// stand.
	/// </summary>
	public IEnumerator  UnitTurn(Unit u)
	{
		if (u && u.gameObject.activeSelf && u.CanDoSomething())
		{
			if (u.attack < 0)
			{
				yield return StartCoroutine(HealerTurn(u));
			}
			else
			{
				if (u.attack == 0)
				{
					yield return StartCoroutine(CivilTurn(u));
				}
				else
				{
					bool lookAt = u.IsVisible();
					if (!u.CanMoveAndAttack() || u.attackRange > 4)
					{
						Unit[] uU = UnitManager.GetUnitsInRange(u.GetPos(), u.attackRangeMin, u.attackRange, u.party, !u.mortar, true);
						if (uU != null)
						{
							Unit targe = FindBestTarget(u,uU);
							if (targe)
							{
								if (lookAt)
								{
									CameraMove.LookAt((u.transform.position + targe.transform.position) / 2);
								}
								yield return StartCoroutine(FightAI(u,targe));
								yield break;
							}
						}
					}
					Vector3[] tmp = Map.HexesToMove(u.GetPos(), u.type, u.MoveRange(), u.party);
					Vector3[] aPos;
					int i;
					if (tmp != null)
					{
						aPos = new Vector3[tmp.Length+1];
						for (i=0; i < tmp.Length; i++)
						{
							aPos[i+1] = tmp[i];
						}
					}
					else
					{
						aPos = new Vector3[1];
					}
					aPos[0] = u.GetPos();
					Vector3 bestPos = aPos[0];
					Unit target = null;
					float bestDmg = -1;
					// Each free reachable hex is scored by the highest predicted damage available
					// from it. The best hex is the one with the highest score, and ties keep the
					// earlier hex.
					for (i=0; i < aPos.Length; i++)
					{
						if (IsFree(aPos[i]) || i == 0)
						{
							Vector3 p = aPos[i];
							u.SetPos(aPos[i]);
							Unit[] uU = UnitManager.GetUnitsInRange(p, u.attackRangeMin, u.attackRange, u.party, !u.mortar, true);
							if (uU != null && uU.Length > 0)
							{
								// FindBestTarget filters by view range from the unit's position,
								// so the unit is put back at its start for that call, then moved
								// to the candidate again for the damage estimate.
								u.SetPos(aPos[0]);
								Unit targe = FindBestTarget(u,uU);
								u.SetPos(aPos[i]);
								if (targe)
								{
									float dmg = targe.GetTakenDamage(u.GetUnitDamage(targe),u);
									if (dmg > bestDmg)
									{
										target = targe;
										bestPos = p;
										bestDmg = dmg;
									}
								}
							}
						}
					}
					u.SetPos(aPos[0]);
					// With no reachable target in view, the unit instead walks its full path
					// toward the nearest unit, if that unit is within view range.
					if (target && Map.Distance(target.GetPos(),u.GetPos()) <= u.viewRange)
					{
						if (bestPos != u.GetPos())
						{
							Vector3[] steps = Map.GetPath(u.GetPos(),bestPos,u.type,u.party);
							if (steps == null)
							{
								yield break;
							}
							if (lookAt)
							{
								CameraMove.LookAt(u.transform.position * 0.3f + 0.7f * Map.Cube2World(bestPos));
							}
							yield return StartCoroutine(u.Move(steps));
						}
						if (lookAt)
						{
							CameraMove.LookAt((u.transform.position + target.transform.position) / 2);
						}
						yield return StartCoroutine(FightAI(u,target));
					}
					else
					{
						target = UnitManager.FindNearestUnit(u.GetPos(),u.type,u.party,true);
						if (target && Map.Distance(target.GetPos(),u.GetPos()) <= u.viewRange)
						{
							Vector3[] steps = Map.GetPath(u.GetPos(),target.GetPos(),u.type,u.party);
							if (steps == null)
							{
								yield break;
							}
							if (lookAt)
							{
								CameraMove.LookAt(u.transform.position * 0.5f + 0.5f * Map.Cube2World(steps[Mathf.Min(2,steps.Length - 1)]));
							}
							yield return StartCoroutine(u.Move(steps));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty hook that AITurn calls after each AI unit; it can be overridden.
	/// </summary>
	public virtual void  TurnToBiggestThread(Unit u)
	{
	}

	/// <summary>
	/// Like Fight, but without input blocking or UI updates.
	/// </summary>
	public IEnumerator  FightAI(Unit attacker, Unit defender)
	{
		StartCoroutine(attacker.Attack(defender));
		yield return new WaitForSeconds(attacker.GetAttackTime(defender));
	}

	public virtual Unit FindBestTarget(Unit u, Unit[] targets)
	{
		Unit bestTarget = null;
		// Starts at zero, so targets with zero or negative predicted damage are never chosen and
		// the method returns null when only those exist.
		float bestDmg = 0;
		foreach (Unit i in targets)
		{
			if (Map.Distance(i.GetPos(), u.GetPos()) <= u.viewRange)
			{
				float dm = i.GetTakenDamage(u.GetUnitDamage(i), u);
				if (dm > bestDmg)
				{
					bestDmg = dm;
					bestTarget = i;
				}
			}
		}
		return bestTarget;
	}

	/// <summary>
	/// Cycles the camera through the player's active units, wrapping from the last to the first. It
	/// restarts at the first unit when current is missing, dead or no longer in the list.
	/// </summary>
	public virtual void  CenterOnNext()
	{
		Unit[] ourUnits = UnitManager.GetActiveUnits(eParty.player);
		if (ourUnits == null)
		{
			return;
		}
		Unit nextU = null;
		if (current == null || !current.IsAlive())
		{
			current = ourUnits[0];
		}
		else
		{
			int i = 0;
			while (i < ourUnits.Length)
			{
				if (ourUnits[i] == current)
				{
					if (i == ourUnits.Length - 1)
					{
						nextU = ourUnits[0];
					}
					else
					{
						nextU = ourUnits[i+1];
					}
					break;
				}
				i++;
			}
		}
		if (nextU != null)
		{
			current = nextU;
		}
		else
		{
			current = ourUnits[0];
		}
		if (current != null)
		{
			CameraMove.LookAt(current.transform.position);
		}
	}

	public virtual void  SwapSides()
	{
		// Both lists are fetched before any party changes, so no unit is switched twice.
		CommandUnselect();
		Unit[] u = UnitManager.GetUnits(eParty.player);
		Unit[] u2 = UnitManager.GetUnits(eParty.enemy);
		foreach (Unit i in u)
		{
			i.SetParty(eParty.enemy);
		}
		foreach (Unit i in u2)
		{
			i.SetParty(eParty.player);
		}
	}
}
