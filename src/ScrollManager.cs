/*
 * Runs the casting flow for scroll spells on the hex map, with state held in static fields and in
 * the instance set in Awake, so only one cast is pending at a time. Phase1 is called with a scroll
 * id for the selected hero. It loads that scroll's parameters, checks the hero's remaining casts,
 * places marker hexes on valid targets and shows instructions. Update then reads pointer input:
 * releasing on a marker either shows an area preview first (phase 2) or casts at once, while
 * releasing elsewhere cancels. Phase2 applies the effect through ProcessHex, takes one scroll from
 * the mission inventory and resets everything through Cancel.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScrollManager : MonoBehaviour
{
	public GameObject hex2red;
	
	/// <summary>
	/// Marker objects currently shown: target markers from BuildHexes, or the area preview from
	/// PreparePhase2; ClearHexes destroys them.
	/// </summary>
	GameObject[] hexes=null;
	
	[System.NonSerialized]
	public static ScrollManager instance;
	[System.NonSerialized]
	static int scrollID=-1;
	[System.NonSerialized]
	static ScrollParam sParam;
	/// <summary>
	/// 0 means idle, 1 means targets are shown, and 2 means an area preview is waiting for
	/// confirmation; Busy reports any value above 0.
	/// </summary>
	int phase=0;
	[System.NonSerialized]
	static Unit casterUnit=null;
	
	[System.NonSerialized]
	static int castRange=5;
	
	/// <summary>
	/// Remembered while the pointer is pressed and acted on by Update when it is released; a drag
	/// clears both fields.
	/// </summary>
	GameObject hitHex=null;
	bool terrainHit=false;
	
	public virtual void Awake ()
	{
		instance = this;
		scrollID=-1;
	}
	
	public virtual void Start ()
	{
		// Range grows with the scroll range upgrade, for example an upgrade value of 1 gives 5
		// hexes.
		castRange = Upgrades.GetParam ((int)eUpgrade.human_ScrollRange).GetVal () + 4;
	}
	
	// a bunch of helperfunctions
	
	public static bool Busy ()
	{
		return instance.phase > 0;
	}
	
	public static void Cancel ()
	{
		// The window is hidden only when a scroll was active, so a Cancel with nothing active
		// leaves other UI alone.
		if (scrollID > -1) UnitWindow.Hide ();
		scrollID = -1;
		instance.terrainHit = false;
		instance.hitHex = null;
		instance.phase = 0;
		instance.ClearHexes();
	}
	
	public static void Phase1 (int id)
	{
		// Casting needs a selected hero; the caster and its position are read before
		// FightManager.Cancel is called.
		if (!FightManager.IsHeroSelected ())
			return;
		casterUnit = FightManager.selected;
		Vector3 cPos = FightManager.selected.GetPos ();
		FightManager.Cancel ();
		// first check if we sitll hanb in cast mode
		if (scrollID == id) {
			// if same scroll then cancel
			Cancel ();
		} else {
			// cancel current scroll mode, here we need to cleanup old scrool mode
			if (scrollID > -1)	Cancel();
			// Choosing a different scroll has already cancelled the old one, so markers and the
			// phase start fresh here.
			scrollID = id;
			sParam = ScrollsParam.Get ((eScroll)scrollID);
			
			string txt = Trl.Get ("tScroll_" + scrollID) + "\n" + 
				Trl.GetFormat ("tScrollD_" + scrollID, sParam.damage+"", sParam.turns+"");
			
			// first check if there are any castcounter left
			if (casterUnit.castCount < 1) {
				// With no casts left the window still shows the scroll's text, but the id is reset
				// so cast mode is never entered.
				scrollID = -1;
				txt += "\n\n" + Trl.Get ("tCantCastInThisTurn");
			} else {
				// we can try to find targets within castrange
				if (instance.BuildHexes (cPos) == true) {
					txt += "\n" + Trl.Get ("tCastRemaining") + " " + casterUnit.castCount;
					instance.phase = 1;
					// now we need to distinguish between gruond magic (fireball) and unit magic (heal)
					if (sParam.id >= eScroll.healing_50) {
						txt += "\n\n" + Trl.Get ("tTapUnitToDrink");						
					} else {
						if (sParam.castOn == eCastPlace.anywhere || sParam.castOn == eCastPlace.emptyGround) {
							// we can target on ground point, can't we?
							txt += "\n\n" + Trl.Get ("tTapGroundToCast");
						} else {
							txt += "\n\n" + Trl.Get ("tTapUnitToCast");
						}
					}
				} else {
					txt += "\n" + Trl.Get ("tCastRemaining") + " " + casterUnit.castCount;
					// No valid target was found, so the id is reset and only the info text is
					// shown.
					scrollID = -1;
					txt += "\n\n" + Trl.GetFormat ("tNoTargetInRange", castRange + "");
				}
			}
				// append inof to window
				InfoWindow.Hide ();
				// Runs in each branch that selects a new scroll, including the failing ones, so
				// the player always sees why.
				UnitWindow.ShowScroll (txt, sParam.icon);
		}
	}
	
	public virtual void Update ()
	{
		// we either do hit map item or hex
		if (MUI_Input.hitObject) {
			// Only marker objects carry the hexScroll tag; a press on anything else counts as a
			// terrain hit.
			if (MUI_Input.hitObject.tag == "hexScroll") {
				hitHex = MUI_Input.hitObject;
			} else {
				terrainHit = true;
			}
		} else {
			// The code below runs only on frames when no object is under the pointer.
			if (MUI_Input.drag) {
				hitHex = null;
				terrainHit = false;
			}
			// A release cancels after a terrain press; after a marker press it previews area
			// scrolls in phase 1 and casts otherwise.
			if (MUI_Input.bUp) {
				if (terrainHit) {
					Cancel ();
				} else if (hitHex) {
					// In phase 2 the next marker release reaches Phase2, which confirms the
					// previewed area.
					if (phase == 1 && sParam.range > 0) {
						PreparePhase2 (hitHex);
					} else {
						Phase2 (hitHex);
					}
				}
			}
		}
	}
	
	public virtual void PreparePhase2 (GameObject selectedHex)
	{
		// Setting phase 2 here makes the next marker release in Update cast instead of previewing
		// again.
		phase = 2;
		GameObject hex2Set = hex2red;
		Vector3[] cPos = null; // center pos of all posible Units
		Vector3 v3_selectedCube = Map.World2Cube (selectedHex.transform.position);
		
		cPos = Map.HexesInRange (v3_selectedCube, sParam.range);
		
		ClearHexes();
		hexes = new GameObject[cPos.Length];
		
		for (int i = 0; i < cPos.Length; i++) {
			// The chosen centre gets the hex2red marker and keeps its layer, so it can still be
			// tapped to confirm.
			if (v3_selectedCube == cPos[i]) {
				hexes [i] = (GameObject)Instantiate (hex2Set, Map.Cube2World (cPos [i]), hex2Set.transform.rotation);
			} else {
				hexes [i] = (GameObject)Instantiate (sParam.castHex, Map.Cube2World (cPos [i]), sParam.castHex.transform.rotation);
				hexes[i].layer = 0;	// UI ignore
			}			
			
			// Markers are lifted 1.2 units above the terrain height at their position so they sit
			// visibly over the ground.
			float h = Map.GetH (hexes [i].transform.position) + 1.2f;
			hexes [i].transform.position = new Vector3 (hexes [i].transform.position.x, h, hexes [i].transform.position.z);
			hexes[i].SetActive (true);
		}
	}
	
	public virtual void Phase2 (GameObject selectedHex)
	{
		// Casting clears the pending undo move before any effect is applied.
		FightManager.ClearUndoMove ();
		instance.ProcessHex (selectedHex);
		// Takes one of this scroll from the mission inventory by adding -1.
		Mission.GetScrolls().AddScroll ((eScroll)scrollID, -1);
		UI_ScrollsWindow.UpdateButtons ();
		Cancel ();
		UI_ScrollsWindow.CloseNow ();
	}
	
	public virtual void ClearHexes ()
	{
		// Clear castHex and highlight again
		if (hexes != null) {
			// Destroys every marker and nulls the array, so calling this again does nothing.
			foreach (GameObject obj in hexes) {
				Destroy (obj);
			}
			
			hexes = null;
		}
	}
	
	// return allways true if at leas one unit is in castrange, otherwise return false
	public virtual bool BuildHexes (Vector3 cPos)
	{
		Vector3[] posArr = null; // center pos of all posible Units
		eCastPlace castPlace = sParam.castOn;
		// The scroll's castOn setting picks the query: any hex, empty hexes only, or unit
		// positions of a given kind.
		if (castPlace == eCastPlace.anywhere) {
			posArr = Map.HexesInRange (cPos, castRange);
		} else if (castPlace == eCastPlace.emptyGround) {
			posArr = Map.HexesEmpty (cPos, castRange);
		} else if (castPlace == eCastPlace.armedFriend) {
			posArr = UnitManager.GetUnitsPos (eParty.player, false, cPos, castRange, true, false, true, (eScroll)scrollID);
		} else if (castPlace == eCastPlace.friend) {
			posArr = UnitManager.GetUnitsPos (eParty.player, false, cPos, castRange, true, false, false, (eScroll)scrollID);
		} else if (castPlace == eCastPlace.woundedFriend) {
			posArr = UnitManager.GetUnitsPos (eParty.player, false, cPos, castRange, true, true, false, (eScroll)scrollID);
		} else if (castPlace == eCastPlace.enemy) {
			posArr = UnitManager.GetUnitsPos (eParty.player, true, cPos, castRange, true, false, false, (eScroll)scrollID);
		} else if (castPlace == eCastPlace.enemyNoHero) {
			posArr = UnitManager.GetUnitsPos (eParty.player, true, cPos, castRange, false, false, false, (eScroll)scrollID);
		}
		
		// now build castHex for all units in range
		if (posArr == null) {
			// Reached when no castOn case matched or the query returned null; no markers are
			// created.
			return false;
		}
		
		// One marker per candidate position, each raised above the terrain in the same way as in
		// PreparePhase2.
		hexes = new GameObject[posArr.Length];
		
		for (int i = 0; i < posArr.Length; i++) {
			hexes [i] = (GameObject)Instantiate (sParam.castHex, Map.Cube2World (posArr [i]), sParam.castHex.transform.rotation);						
			float h = Map.GetH (hexes [i].transform.position) + 1.2f;
			hexes [i].transform.position = new Vector3 (hexes [i].transform.position.x, h, hexes [i].transform.position.z);
			hexes[i].SetActive (true);
		}
		
		return true;
	}

	// ##########################
	// Process Hex that was selected
	// ##########################
	
	public virtual void ProcessHex (GameObject selectedHex)
	{
		Message.Hide ();
		// Stops when no scroll parameters are loaded or no hex was given.
		if (!sParam || !selectedHex)
			return;
		Vector3 selectedCube = Map.World2Cube (selectedHex.transform.position);
		Unit selectedUnit = UnitManager.GetUnitAt (selectedCube);
		
		// Scrolls with a duration are recorded on the unit standing on the hex, if there is one.
		if (selectedUnit && sParam.turns > 0) selectedUnit.AddScroll (scrollID);
		
		if (sParam.castEffect)
			Instantiate (sParam.castEffect, selectedHex.transform.position, sParam.castEffect.transform.rotation);
		
		SoundManager.Play (sParam.castSound, selectedHex);
		// A cast is used up before the effect runs, whatever scroll it is.
		casterUnit.castCount--;
		
		// now process scroll
		switch (scrollID) {
		case (int)eScroll.AttackDirect:
			selectedUnit.Hit (sParam.damage, null);
			break;
		case (int)eScroll.healing_50:
			selectedUnit.Heal (50);
			break;
		case (int)eScroll.healing_100:
			selectedUnit.Heal (100);
			break;
		case (int)eScroll.healing_200:
			selectedUnit.Heal (200);
			break;
		case (int)eScroll.spawn_Skeletons:
		case (int)eScroll.spawn_SkeletonsArchers:
		case (int)eScroll.golem_stone:
		case (int)eScroll.golem_lava:
			Instantiate (sParam.prefab, selectedHex.transform.position, Quaternion.identity);
			break;
		// Rage moves the unit to its own party and widens its view range to 55.
		case (int)eScroll.rage:
			selectedUnit.SetParty (eParty.rage);
			selectedUnit.viewRange = 55;
			break;
		case (int)eScroll.mindControl:
			selectedUnit.SetParty (eParty.player);
			break;
		case (int)eScroll.fireRain:
			// Both area spells spawn their missiles over several frames through a coroutine on
			// this component.
			StartCoroutine(DeployRangeSpell (sParam.prefab, selectedHex.transform.position, 100));
			break;
		case (int)eScroll.storm:
			StartCoroutine(DeployDirectSpell (sParam.prefab, selectedHex.transform.position, 40));
			break;
		}
	}
	
	public virtual IEnumerator DeployRangeSpell (GameObject missilePrefab, Vector3 pos, int damage)
	{
		Vector3[] hexPos = null;
		Vector3 cPos = Map.World2Cube (pos);
		hexPos = Map.HexesInRange (cPos, sParam.range);

		for (int i=0; i < hexPos.Length; i++) {
			Vector3 p = Map.Cube2World (hexPos[i]);
			p.y = Map.GetH(p)+1.2f;
			// Each missile starts 20 units above the target and 8 units aside, then gets the
			// target point and the scroll damage.
			GameObject go = (GameObject)Instantiate (missilePrefab, p + new Vector3(8, 20, 0), Quaternion.identity);
			MissileVertical mis = (MissileVertical)go.GetComponent(typeof(MissileVertical));
			if (mis)	mis.SetData(p, sParam.damage);

			// The delay is divided by the number of hexes, so the whole volley lasts roughly 0.5
			// to 4 seconds; with 10 hexes each wait is 0.05 to 0.4 seconds.
			yield return new WaitForSeconds(Random.Range (0.5f, 4)/hexPos.Length);
		}
	}


	public virtual IEnumerator DeployDirectSpell (GameObject missilePrefab, Vector3 pos, int damage)
	{
		Vector3[] hexPos = null;
		Vector3 cPos = Map.World2Cube (pos);
		hexPos = Map.HexesInRange (cPos, sParam.range);
		
		for (int i=0; i < hexPos.Length; i++) {
			Vector3 p = Map.Cube2World (hexPos[i]);
			p.y = Map.GetH(p)+1.2f;
			// Unlike the range spell, each missile is created right at the target point and given
			// only the damage.
			GameObject go = (GameObject)Instantiate (missilePrefab, p, Quaternion.identity);
			MissileDirect mis = (MissileDirect)go.GetComponent(typeof(MissileDirect));
			if (mis)	mis.SetData(sParam.damage);
			
			yield return new WaitForSeconds(Random.Range (0.5f, 4)/hexPos.Length);
		}
	}
	
}
