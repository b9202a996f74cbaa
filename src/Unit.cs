/*
 * Runs one map unit: an invisible leader object on a hex grid that owns up to nine
 * AnimatedCharacter soldiers, placed around it using the offset tables. Start may swap the unit
 * for a stronger upgrade. Otherwise it registers the unit, spawns a floating icon and waits five
 * frames. It then multiplies HP by soldier count, applies any loaded HP, snaps to the grid and
 * spawns the soldiers. Each turn, NewTurn resets movement and ticks scrolls. Move spends move cost
 * hex by hex and builds a charge multiplier. Attack and HealOther end the turn, and Hit scales
 * incoming damage, lowers HP and count, and plays death animations on the lost soldiers. Scrolls
 * are child objects whose bonuses are summed into move range, damage and armor. GetSaveString
 * writes an '@'-separated record that CreateUnitFromString and LoadFromString read back before
 * Start applies it.
 */
using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour {
	/// <summary>
	/// One icon prefab is shared by every unit; the first Start to run loads it from Resources.
	/// </summary>
	[System.NonSerialized]
	private static GameObject iconPrefab;

	[Header("==== Mission Settings ====")]
	public int missionID=-1;
	public int viewRange=20;
	public eParty party;

	[Header("==== General Settings ====")]
	public eRace race;
	public eUpgrade upgrade;
	public int upgradeVal;
	public string uName="Infantry";
	public string info="";
	public int iconIndex;
	public Material portrait;
	public eUnitType type;
	public float HP=100;
	public float attack=30;
	public int count=9;
	public int moveRange=4;
	/// <summary>
	/// Holds the already tripled move range from Start, so NewTurn and CanAttack compare against
	/// the full per-turn budget.
	/// </summary>
	private int maxMoveRange=4;
	public int attackRange=1;
	public int attackRangeMin=1;
	/// <summary>
	/// The charge state is built up in Move, consumed by GetChargeMul and reset by Attack, NewTurn
	/// and UndoMove.
	/// </summary>
	private float chargeMul=1;
	private Vector3 chargeDir=Vector3.zero;
	public float armor;
	public int shield;
	public Vector3 pos;
	public GameObject prefab;
	private bool initialized;
	/// <summary>
	/// maxHP is per-soldier HP times the starting count, and individualHP keeps the per-soldier
	/// value; both are set in Start.
	/// </summary>
	private float maxHP;
	private float individualHP;
	private int maxCount;
	/// <summary>
	/// Start always allocates nine slots. Slots below count hold living soldiers; slots from count
	/// to maxCount keep dead bodies, which ShowBodies toggles.
	/// </summary>
	private AnimatedCharacter[] soldier;

	private GameObject floatingIcon;
	private bool endTurn;
	/// <summary>
	/// A value of -1 means nothing was loaded. LoadFromString or a condition below 1 sets these
	/// before Start reaches its HP scaling.
	/// </summary>
	private float HPfromLoad=-1;
	private float countFromLoad=-1;
	private bool ready;

	[HideInInspector]
	public int castCount=1;
	[HideInInspector]
	public bool hideGate;
	[HideInInspector]
	public float condition=1;

	private Scroll[] scrolls;

	public int voiceProfileNum=1;
	public eScroll attackScroll=eScroll.none;
	public int teleportCost=10;
	public string prefabPath="";

	[Header("==== Specials ====")]
	public int _none=1;
	public bool hero;
	public bool mortar;
	public bool simple;
	public bool charge;
	public bool pikes;
	public bool immuneToMagic;
	public bool canUseScrolls;

	public void OnEnable() {
		if(floatingIcon) floatingIcon.SetActive(true);
	}

	public void OnDisable() {
		if(floatingIcon) floatingIcon.SetActive(false);
		if(soldiersVisible) HideSoldiers();
	}

	public bool IsReady() { return ready; }

	private bool visible=true;
	private bool soldiersVisible=true;

	// == Functions Declaration == //
	public void SetVisible(bool b) {
		visible=b;
		if(soldier!=null)
			foreach(AnimatedCharacter u in soldier) if(u) u.SetVisible(b);
	}

	public bool ControlFieldsAround() { return attack>0; }
	public bool IsVisible() { return visible; }
	public void Awake() {
		// Awake runs inside Instantiate, before CreateUnitFromString calls LoadFromString, so this
		// reset does not erase loaded values.
		HPfromLoad=-1;
		countFromLoad=-1;
	}

	public void SetViewRange(int i) { viewRange=i; }
	public void SetHero(bool b) { hero=b; }

	//Offsets for different unit count.
	public static Vector3[] offset_2=new Vector3[]{new Vector3(-2,0,0), new Vector3(2,0,0)};
	public static Vector3[] offset_3=new Vector3[]{new Vector3(0.79f,0,1.22f), new Vector3(0.79f,0,-1.22f), new Vector3(-1.5f,0,0)};
	/// <summary>
	/// Offset also uses this table for four soldiers, taking only the first four entries at 0.7
	/// scale; those four sit one unit lower in y.
	/// </summary>
	public static Vector3[] offset_5=new Vector3[]{new Vector3(-2,-1,0), new Vector3(2,-1,0), new Vector3(0,-1,-2), new Vector3(0,-1,2), Vector3.zero};
	public static Vector3[] offset_7=new Vector3[]{new Vector3(0.79f,0,1.22f), new Vector3(0.79f,0,-1.22f), new Vector3(-1.5f,0,0), new Vector3(-0.79f,0,-1.22f), new Vector3(-0.79f,0,1.22f), new Vector3(1.5f,0,0), Vector3.zero};
	public static Vector3[] offset_9=new Vector3[]{Vector3.zero, new Vector3(-1.8f,0,0), new Vector3(1.5f,0,1.5f), new Vector3(1.5f,0,-1.5f), new Vector3(-1.5f,0,-1.5f), new Vector3(0,0,1.8f), new Vector3(1.8f,0,0), new Vector3(-1.5f,0,1.5f), new Vector3(0,0,-1.8f)};

	public IEnumerator Start() {
		// Records the resource path so that a saved record can rebuild this unit with
		// Resources.Load.
		if(upgrade!=eUpgrade.none) prefabPath=UnitLoader.GetPathByUpgrade(upgrade, upgradeVal);

		Team team=GetComponent<Team>();
		GameObject go;

		// If the player owns a higher level of this upgrade, a copy of the stronger unit is
		// spawned with this unit's team, mission id, view range and condition. This unit is then
		// destroyed before it registers or creates an icon.
		if(party==eParty.player && upgrade!=eUpgrade.none) {
			int maxLevel=Player.GetUpgrade(upgrade);
			if(maxLevel>upgradeVal) {
				Unit unit=UnitLoader.FindUnitByUpgrade(upgrade, maxLevel);
				if(unit) {
					go = Instantiate( unit.gameObject, transform.position, transform.rotation ) as GameObject;
					go.GetComponent<Team>().team = team.team;
					go.GetComponent<Unit>().party=eParty.player;
					go.GetComponent<Unit>().missionID=missionID;
					go.GetComponent<Unit>().viewRange=viewRange;
					go.GetComponent<Unit>().condition=condition;
					Destroy(gameObject);
					yield break;
				}
			}
		}

		UnitManager.Register(this);

		if(!iconPrefab) iconPrefab = Resources.Load("Units/Unit_Icon") as GameObject;
		floatingIcon=Instantiate(iconPrefab) as GameObject;
		floatingIcon.transform.position=transform.position;
		floatingIcon.SendMessage("SetUnit", this);

		//== We need to wait while others components do Start().
		yield return null;
		// Five frames pass before setup continues, so the components' own Start methods have run
		// first.
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		// An empty name falls back to a key built from the upgrade number, and the result is then
		// translated.
		if(uName=="") uName="tUpgrade_"+(int)upgrade;
		uName=Trl.Get(uName);

		// The leader's own mesh is hidden; the soldiers carry the visuals, while the MeshCollider
		// stays active for hits and selection.
		renderer.enabled=false;
		// Move range is tripled so Move can subtract terrain costs from it, for example 4 becomes
		// 12.
		moveRange*=3;
		maxMoveRange=moveRange;
		// View range is raised to at least the attack range.
		viewRange=Mathf.Max(viewRange, attackRange);

		pos=Map.World2Cube(transform.position);
		transform.position=Map.Cube2World(GetPos());

		//Safe failsafe
		if(count<1) Debug.LogError("Unit: count<1 "+gameObject.name);

		//Player's soldier count equal to count in team except when unit is premium
		bool premium=false;
		UParam uPar=Upgrades.GetParam((int)upgrade);
		if(uPar) premium=uPar.premium;
		// Non-premium player units cannot field more soldiers than the player's team size.
		if(party==eParty.player && !premium) count=Mathf.Min(count, Player.GetTeamSize());

		//Maximum count is 9. Can not be more
		count=Mathf.Min(count, 9);

		// Example: HP 100 and count 9 give individualHP 100 and HP and maxHP 900.
		maxCount=count;
		individualHP=HP;
		HP*=count;
		maxHP=HP;

		// Example: condition 0.5 with maxHP 900 gives HPfromLoad 450.
		if(condition<1) HPfromLoad=HP*condition;
		//if loaded from save file
		if(HPfromLoad>0) {
			HP=Mathf.Min(HPfromLoad, maxHP);
			// The surviving count follows HP share, rounded up. 450/900 of 9 is 4.5, which becomes
			// 5; a saved count can lower it further.
			count=(int)Mathf.Ceil(GetCondition()*maxCount);
			if(countFromLoad>-1) count=(int)Mathf.Min(count, countFromLoad);
		}

		// Snaps to the cell centre and lifts the unit one unit above the terrain height, as
		// SetPos, Teleport, Move and UndoMove also do.
		transform.position=Map.Cube2World(Map.World2Cube(transform.position));
		Vector3 position=transform.position;
		position.y=Map.GetH(transform.position)+1;
		transform.position=position;

		//Rotation
		FixAngle();

		//Sprites and units positions
		float spread=Map.Spread(transform.position);
		// All nine slots exist even when fewer soldiers spawn, so Join can place incoming soldiers
		// in the empty slots.
		soldier=new AnimatedCharacter[9];

		GameObject soldierParent=new GameObject();
		soldierParent.name=gameObject.name+" Soldiers";
		for(int i=0; i<count; i++) {
			go = Instantiate( prefab, transform.position+spread*Offset(i), transform.rotation ) as GameObject;
			go.transform.parent=soldierParent.transform;
			soldier[i]=go.GetComponent<AnimatedCharacter>();
			// Only the first soldier keeps its footstep sounds.
			if(i>0) soldier[i].MuteSteps();

			//Add same team component as for boss
			if(team) go.AddComponent<Team>().team = team.team;
		}

		if(simple) HideSoldiers();
		initialized=true;

		UI_UnitsWindow.UpdateButtons();
		CameraMove.UpdateBoundaries();
		yield return null;
		yield return null;

		//If unit placed on mountain we need to center camera on it
		eMapObject mo=Map.Get(pos);
		// These cell types get the camera centred on the unit.
		if(mo==eMapObject.noMoveNoShoot || mo==eMapObject.noMove || mo==eMapObject.house) CameraMove.LookAt(transform.position);

		CheckVisibility();
		// castCount comes from the scroll-count upgrade and is refreshed each NewTurn.
		castCount=Upgrades.GetParam((int)eUpgrade.human_ScrollCount).GetVal();

		ready=true;
	}

	public int GetHP() { return((int)HP); }
	public int GetViewRange() { return(viewRange); }
	public eParty GetParty() { return party; }

	/// <summary>
	/// The fields are: 0 HP, 1 mission, 2 party, 3-5 position times ten, 6 yaw, 7 prefab path, 8
	/// scrolls, 9 team (0 without a Team component), 10 view range and 11 count. HP is saved as the
	/// absolute total.
	/// </summary>
	public string GetSaveString() {
		string save;
		int temp;

		temp=(int)HP;
		save="" + temp + "@";
		save=save+missionID + "@";

		temp=(int)party;
		save=save+temp + "@";
		// The coordinate is truncated to tenths. For example, x 12.34 is written as 123 and loads
		// back as 12.3.
		temp=(int)(transform.position.x*10);
		save=save+temp + "@";
		temp=(int)(transform.position.y*10);
		save=save+temp + "@";
		temp=(int)(transform.position.z*10);
		save=save+temp + "@";
		temp=(int)transform.eulerAngles.y;
		save=save+temp + "@";
		save=save+prefabPath + "@";
		save=save+GetScrollsSave() + "@";

		Team t=GetComponent<Team>();
		if(t) temp=(int)t.team; else temp=0;
		save=save+temp + "@";
		
		save=save+viewRange + "@";
		save=save+count;
		return(save);
	}

	/// <summary>
	/// Only HP, mission, party, scrolls, team, view range and count are read here; position, yaw
	/// and prefab are used by CreateUnitFromString. Fields 8 to 11 are optional, so shorter records
	/// still load. Simple units ignore the whole record.
	/// </summary>
	public void LoadFromString(string str) {
		if(simple) return;
		string[] parts=str.Split('@');
		int temp=0;
		// HP goes to HPfromLoad rather than HP, because Start rescales HP afterwards and then
		// clamps this value to maxHP.
		if(int.TryParse(parts[0], out temp)) HPfromLoad=temp;
		if(int.TryParse(parts[1], out temp)) missionID=temp;
		if(int.TryParse(parts[2], out temp)) SetParty((eParty)temp);

		if(parts.Length>8) LoadScrollsFromSave(parts[8]);
		if(parts.Length>9) {
			Team t=GetComponent<Team>();
			if(t) t.team = (eTeam)int.Parse(parts[9]);
		}
		if(parts.Length>10) viewRange = int.Parse(parts[10]);
		if(parts.Length>11) countFromLoad = int.Parse(parts[11]);
	}

	/// <summary>
	/// Instantiates the prefab from field 7 at the decoded position and yaw, then hands the whole
	/// record to LoadFromString. Start runs later, after LoadFromString has stored the HP and
	/// count.
	/// </summary>
	public static void CreateUnitFromString(string str) {
		string[] parts = str.Split('@');
		Vector3 position=Vector3.zero;
		position.x=int.Parse(parts[3]);
		position.x=position.x*0.1f;
		position.y=int.Parse(parts[4]);
		position.y=position.y*0.1f;
		position.z=int.Parse(parts[5]);
		position.z=position.z*0.1f;

		GameObject go=Instantiate(Resources.Load(parts[7]) as GameObject,
							position, Quaternion.identity) as GameObject;
		int rot=int.Parse(parts[6]);
		Vector3 r=go.transform.eulerAngles;
		r.y=rot;
		go.transform.eulerAngles=r;
		go.GetComponent<Unit>().LoadFromString(str);
	}

	/// <summary>
	/// Decides between the floating icon and the soldier figures based on camera zoom. A testing
	/// flag hides icons and forces soldiers on.
	/// </summary>
	public void CheckVisibility(){
		if(TestingHelper.instance && TestingHelper.instance.AreUnitIconsHidden()) {
			if(floatingIcon) floatingIcon.SetActive(false);
			if(!soldiersVisible) ShowSoldiers();
			return;
		}

		// In simple mode the icon replaces the soldiers above zoom 0.3, so exactly one of the two
		// is shown.
		if(MUI_data.Get(eCheck.simpleMode)) {
			if(floatingIcon) floatingIcon.SetActive(CameraMove.zoom>0.3f);
			if(CameraMove.zoom>0.3f) {
				if(soldiersVisible) HideSoldiers();
			} else {
				if(!soldiersVisible) ShowSoldiers();
			}
		} else {
			// In normal mode the icon appears above 0.3 and soldiers show below 0.7, so between
			// 0.3 and 0.7 both are visible.
			if(floatingIcon) floatingIcon.SetActive(CameraMove.zoom>0.3f);
			if(CameraMove.zoom<0.7f) {
				if(!soldiersVisible) ShowSoldiers();
			} else {
				if(soldiersVisible) HideSoldiers();
			}
		}
	}

	public void ShowSoldiers() {
		if(soldier==null || simple) return;
		soldiersVisible=true;

		float spread=Map.Spread(transform.position);

		// The fast-mode setting is cleared only while soldiers are repositioned and is restored
		// afterwards, so the global value is unchanged after the call.
		bool anim=MUI_data.Get(eCheck.fastMode);
		MUI_data.Set((int)eCheck.fastMode, false);

		for(int i=0; i<count; i++) {
			if(soldier[i]) {
				soldier[i].MoveTo(transform.position+spread*Offset(i));
				StartCoroutine(soldier[i].TurnToDirection(transform.forward));
				soldier[i].gameObject.SetActive(true);
			}
		}
		MUI_data.Set((int)eCheck.fastMode, anim);
	}

	public void HideSoldiers() {
		if(soldier==null) return;
		soldiersVisible=false;
		// Only living soldiers below count are hidden; dead bodies beyond it are left to
		// ShowBodies.
		for(int i=0; i<count; i++)
			if(soldier[i]) soldier[i].gameObject.SetActive(false);
	}

	private float lastZoom;
	/// <summary>
	/// Visibility is recomputed only when the zoom value changes, not on every frame.
	/// </summary>
	public void Update() {
		if(CameraMove.zoom!=lastZoom) {
			lastZoom=CameraMove.zoom;
			CheckVisibility();
		}
	}

	public Vector3 GetDirection() { return transform.forward; }

	public void NewTurn() {
		endTurn=false;
		castCount=Upgrades.GetParam((int)eUpgrade.human_ScrollCount).GetVal();
		moveRange=maxMoveRange;
		NewTurnScrolls();
		// Simple units stop here, after move range and scrolls are reset but before the charge
		// reset, the icon rebuild and the NewTurnActivities message.
		if(simple) return;
		ignoreArmorFromCharge=false;
		chargeMul=1;
		chargeDir=Vector3.zero;
		if(party==eParty.player) floatingIcon.GetComponent<UnitIcon_Floating_New>().BuildMesh();
		SendMessage("NewTurnActivities", SendMessageOptions.DontRequireReceiver);
	}

	public void EndTurn() {
		endTurn=true;
		if(party==eParty.player) floatingIcon.GetComponent<UnitIcon_Floating_New>().BuildMesh();
	}

	public Vector3 GetPos() {return(pos);}

	public void SetPos(Vector3 p) {
		pos=p;
		transform.position=Map.Cube2World(pos);
		Vector3 position=transform.position;
		position.y=Map.GetH(transform.position)+1;
		transform.position=position;
	}

	public float R(float a) { return(Random.Range(0f, a)); }

	public void SetParty(eParty p) {
		party=p;
		EnemyInfoWindow.UpdateNow();
	}

	//=== Joining
	public bool CanJoin(Unit u) {
		// Two units can merge only if they use the same soldier prefab and the combined count fits
		// within this unit's maxCount; for example, 5 plus 4 is allowed when maxCount is 9.
		if(prefab!=u.prefab) return false;
		return (count+u.count<=maxCount);
	}

	public void Join(Unit u) {
		float spread=Map.Spread(transform.position);

		// count is raised before Offset is called, so incoming soldiers take the formation
		// positions for the new total; soldiers already present are not moved.
		int oldInd=count;
		count=count+u.count;
		for(int i=0; i<u.count; i++) {
			u.soldier[i].MuteSteps();
			soldier[oldInd+i]=u.soldier[i];

			u.soldier[i].MoveTo(transform.position+spread*Offset(oldInd+i));
			u.soldier[i]=null;
		}

		HP=HP+u.HP;
		maxCount=Mathf.Max(maxCount, count);
		maxHP=Mathf.Max(maxHP, HP);

		// Each moved slot in u was nulled above, so Remove destroys only u's leftover objects and
		// not the soldiers moved here.
		u.Remove();
	}

	//==== Charge
	public float GetChargeMul() {
		// The stored multiplier counts only for charge units still facing along the last charge
		// step, with a dot product above 0.98.
		if(!charge) return 1; else if(Vector3.Dot(chargeDir, transform.forward)<=0.98f) return 1; else return chargeMul;
	}

	public float GetChargeMul(Unit u) {
		// Pikes cut a charge to 0.3. Terrain that blocks charge gives 1. Otherwise the target must
		// lie along the charge direction to get chargeMul.
		float chMul;

		if(!charge)
			chMul = 1;
		else if(u.pikes)
			chMul = 0.3f;
		else if(Map.blockCharge[(int)Map.Get(u.pos)]>0)
			chMul = 1;
		else {
			Vector3 dir=u.transform.position-transform.position;
			dir.y=0;
			chMul = (Vector3.Dot(chargeDir, dir.normalized)<=0.98f) ? 1 : chargeMul;
		}

		return chMul;
	}

	public float GetPikemanMul(Unit u) {
		// Pikemen deal double damage to charging units.
		if(pikes==true && u.charge==true) return 2; else return 1;
	}

	/// <summary>
	/// Vehicles and crossbows must choose between moving and attacking in a turn.
	/// </summary>
	public bool CanMoveAndAttack() { return (type!=eUnitType.vehicle && type!=eUnitType.crossbow); }

	//=== Teleportation

	public void Teleport(Vector3 newPos) {
		//Get new position
		pos=newPos;
		// Teleport jumps straight to the cell without a path or move cost, then applies the same
		// height correction and soldier relocation as Move.
		transform.position=Map.Cube2World(pos);

		//Correct H
		Vector3 position=transform.position;
		position.y=Map.GetH(transform.position)+1;
		transform.position=position;

		//Relocate soldiers
		float spread=Map.Spread(transform.position);
		for(int i=0; i<count; i++) {
			if(soldier[i]) soldier[i].MoveTo(transform.position+spread*Offset(i));
		}
	}

	//=== Moving
	public void MoveTo(Vector3 worldPos) {
		// An unreachable destination gives a null path, and nothing moves.
		Vector3[] path=Map.GetPath(GetPos(), Map.World2Cube(worldPos), type, party);
		if(path==null) return;
		StartCoroutine(Move(path));
	}

	public IEnumerator Move(Vector3[] path) {
		// This is the per-hex pause in fast mode; more soldiers shorten it by 0.05 each. For
		// example, 0.85 seconds of run time minus 0.45 for nine soldiers leaves 0.4. It reads
		// soldier[0], so at least one soldier must exist.
		float t=Map.cellSizeX*0.85f / soldier[0].runSpeed;
		t-=count*0.05f;

		chargeMul=1;
		int charges=0;
		chargeDir=Vector3.zero;

		VoiceManager.Play(this, eVO.move);
		if(!MUI_data.Get(eCheck.fastMode) && visible) soldier[0].PlayOneMoveSound(path.Length*0.3f);
		foreach(Vector3 h in path) {

			// An occupied hex ends movement and uses up the rest of the move range.
			if(UnitManager.GetUnitAt(h)!=null) {
				moveRange=0;
				break;
			}

			// Entering a hex beside an armed enemy uses all remaining movement if the unit can
			// afford the cost. Otherwise the cost is subtracted, for example 12 minus 3 leaves 9.
			if(UnitManager.IsEnemyArmedUnitAround(h, party) && MoveRange()>=Map.GetMoveCost(h, type))
				moveRange=0;
			else
				moveRange=moveRange-Map.GetMoveCost(h, type);
			// A negative remainder stops the walk before the unit enters this hex.
			if(MoveRange()<0) break;

			//Lift logic
			Lift lift=null;
			// Stepping onto a lift raises it to the unit's current height (minus the one-unit
			// lift). Stepping off a lift sends it to the destination's ground height. pos still
			// holds the previous hex at this point.
			if(Map.Get(h)==eMapObject.lift) {
				lift=Lift.GetLift(Map.Cube2World(h));
				if(lift) StartCoroutine(lift.Move(transform.position.y-1));
			} else if(Map.Get(pos)==eMapObject.lift) {
				lift=Lift.GetLift(transform.position);
				if(lift) StartCoroutine(lift.Move(Map.GetH(Map.Cube2World(h))));
			}

			Vector3 prevPos=transform.position;
			transform.position=Map.Cube2World(h);
			Vector3 position=transform.position;
			position.y=Map.GetH(transform.position)+1;
			transform.position=position;

			//=== Charge Logic
			if(charge) {
				Vector3 dir=transform.position-prevPos;
				dir.y=0;
				dir=dir.normalized;

				// The first step, and every step continuing straight on, raises the multiplier: 1
				// becomes 1.8, then 2.2, then 2.6. A turn keeps the value but changes the
				// direction that later steps must match.
				if(charges==0 || Vector3.Dot(chargeDir, dir)>0.98f)
					chargeMul=chargeMul+((chargeMul>1) ? 0.4f : 0.8f);
				chargeDir=dir;

				charges++;
			}

			float spread=Map.Spread(transform.position);
			Vector3 unitDir=transform.position-prevPos;
			unitDir.y=0;
			// pos changes only after the lift check above has read the hex being left.
			pos=h;
			transform.LookAt(transform.position+unitDir);

			for(int i=0; i<count; i++) {
				if(soldier[i]) {
					soldier[i].MoveTo(transform.position+spread*Offset(i), lift ? 3f : 1f, lift ? 0.5f : 0f);
					// In fast mode the soldiers start moving 0.05 seconds apart.
					if(MUI_data.Get(eCheck.fastMode) && visible) yield return new WaitForSeconds(.05f);
				}
			}

			if(MUI_data.Get(eCheck.fastMode) && visible)
				yield return new WaitForSeconds(t);
			else if(visible)
				yield return new WaitForSeconds(.3f);
		}

		if(MUI_data.Get(eCheck.fastMode) && visible) yield return new WaitForSeconds(.5f);

		// AI units that cannot move and attack end their turn after moving. Player units end their
		// turn only when no hexes remain and there is nothing left to heal or attack.
		if(party!=eParty.player) {
			if(!CanMoveAndAttack()) EndTurn();
		} else if(party==eParty.player) {
			// Negative attack marks a healer, which looks for heal targets instead of attack
			// targets.
			Vector3[] hexes=Map.HexesToMove(GetPos(), type, MoveRange(), party);
			Unit[] targets;
			if(hexes==null) {
				if(attack<0) {
					targets=UnitManager.GetUnitsForHealing(pos, attackRange, party);
					if(targets==null) EndTurn();
				} else if(GetAttack()==0 || !CanMoveAndAttack()) {
					EndTurn();
				} else {
					targets=UnitManager.GetUnitsInRange(pos, attackRangeMin, attackRange, party, !mortar, true);
					if(targets==null) EndTurn();
				}
			}
		}

		if(party == eParty.player) {
			CameraMove.UpdateBoundaries();
			Chest.Check(transform.position, hero);
		}
	}

	/// <summary>
	/// Scroll bonuses are added to the base range, and the result is never below -1.
	/// </summary>
	public int MoveRange() {
		int range=moveRange;
		if(scrolls!=null)
			foreach(Scroll s in scrolls) if(s) range+=s.AddMoveRange();
		return Mathf.Max(-1, range);
	}

	public float GetCondition() { return HP/maxHP; }

	public float GetCountCondition() {
		if(count==0) return 0;
		// Example: 5 of 9 soldiers remaining gives about 0.56.
		return count*1f/maxCount;
	}

	public int GetAttackCount() {
		if(count==0) return 0;
		// Ranged units and small squads attack with every soldier, while melee squads of four or
		// more attack with three; Attack makes the same choice.
		if(attackRange>1 || count<4) return count;
		return 3;
	}

	public float GetAttack() {
		if(scrolls==null) return attack;
		float a=attack;
		// Each scroll adds damage based on the base attack truncated to an integer.
		foreach(Scroll s in scrolls) if(s) a+=s.AddDamage((int)attack);
		return a;
	}

	/// <summary>
	/// The target does not change the result. For example, attack 30 with a nine-soldier melee
	/// squad gives 30 times 3, which is 90.
	/// </summary>
	public float GetUnitDamage(Unit u) { return GetAttack()*GetAttackCount(); }

	public float GetMaxHP() { return maxHP; }
	public int GetMaxCount() { return maxCount; }

	public bool CanAttack() {
		// A move-or-shoot unit that has spent any movement can no longer attack; a freeze scroll
		// blocks both attacking and acting.
		if(moveRange<maxMoveRange && !CanMoveAndAttack()) return false;
		if(scrolls!=null)
			foreach(Scroll s in scrolls) if(s && s.IsFreeze()) return false;
		return !endTurn;
	}

	public bool CanDoSomething() {
		if(scrolls!=null)
			foreach(Scroll s in scrolls) if(s && s.IsFreeze()) return false;
		return !endTurn;
	}

	public void Select() {
		if(party==eParty.enemy) VoiceManager.Play(this, eVO.selectEnemy); else VoiceManager.Play(this, eVO.select);
	}

	//=== Healing
	public IEnumerator HealOther(Unit u) {
		// The turn ends before anything else, so a second call returns at once.
		if(endTurn) yield break;
		EndTurn();
		if(count<1) yield break;
		// Setting move range to -100 blocks any movement after healing.
		moveRange=-100;

		Vector3 attackDir = u.transform.position-transform.position;
		attackDir.y=0;
		attackDir = Vector3.Normalize(attackDir);

		// Healers store negative attack, so attack -20 heals 20, capped at the missing HP. The
		// heal lands at once, before the animations.
		u.Heal((int)(-attack));

		for(int i=0; i<count; i++) {
			if(soldier[i]) {
				StartCoroutine(soldier[i].Attack(this, u, 0));
				yield return new WaitForSeconds(.2f);
			}
		}
		chargeMul=1;
		chargeDir=Vector3.zero;

		//== Turning Back to enemy after attacking
		if(MUI_data.Get(eCheck.fastMode) && visible)
			yield return new WaitForSeconds(1.2f);
		else if(visible)
			yield return new WaitForSeconds(1.2f);
		else
			yield return new WaitForSeconds(.6f);

		TurnTo(transform.position+attackDir);
	}

	public bool ignoreArmor;
	private bool ignoreArmorFromCharge;

	public bool IgnoreArmor() { return ignoreArmorFromCharge || ignoreArmor; }

	//=== Attacking
	public IEnumerator Attack(Unit u) {
		if(endTurn) yield break;
		EndTurn();
		if(count<1) yield break;
		VoiceManager.Play(this, eVO.attack);

		moveRange=-100;

		Vector3 attackDir = u.transform.position-transform.position;
		attackDir.y=0;
		attackDir = Vector3.Normalize(attackDir);

		// This flag is read by the defender's armor and shield methods through IgnoreArmor, so a
		// charge bonus above 1 bypasses the defender's own armor for this hit.
		ignoreArmorFromCharge = (GetChargeMul(u)>1);

		float damage;
		// Every soldier strikes with the same per-soldier damage, 0.2 seconds apart.
		if(attackRange>1 || count<4) {
			damage=GetAttack()*GetChargeMul(u)*GetPikemanMul(u);
			for(int i=0; i<count; i++) {
				if(soldier[i]) {
					StartCoroutine(soldier[i].Attack(this, u, damage));
					yield return new WaitForSeconds(.2f);
				}
			}
		} else {
			// For melee with four or more soldiers, the three soldiers closest to the target
			// attack. Empty slots get a huge distance so they sort last.
			damage=GetAttack()*GetChargeMul(u)*GetPikemanMul(u);
			float[] dist=new float[count];
			int[] index=new int[count];

			for(int i=0; i<count; i++) {
				index[i]=i;
				if(soldier[i])
					dist[i]=Vector3.SqrMagnitude(soldier[i].transform.position-u.transform.position);
				else
					dist[i]=10000000;
			}

			// A partial selection sort orders only the first three positions; count is at least
			// four on this branch, so these indices are always valid.
			for(int i=0; i<3; i++) {
				for(int j=i+1; j<count; j++) {
					if(dist[j]<dist[i]) {
						float dv=dist[j];
						dist[j]=dist[i];
						dist[i]=dv;
						int iv=index[j];
						index[j]=index[i];
						index[i]=iv;
					}
				}
			}

			for(int i=0; i<3; i++) {
				int soldierIndex=index[i];
				if(soldier[soldierIndex] && gameObject.activeSelf) {
					StartCoroutine(soldier[soldierIndex].Attack(this, u, damage));
					yield return new WaitForSeconds(.2f);
				}
			}
		}

		// The charge bonus is spent on this attack, while chargeDir is kept until NewTurn or
		// UndoMove.
		chargeMul=1;

		//== Turning Back to enemy after attacking
		if(MUI_data.Get(eCheck.fastMode) && visible)
			yield return new WaitForSeconds(1.2f);
		else if(visible)
			yield return new WaitForSeconds(1.2f);
		else
			yield return new WaitForSeconds(.6f);

		TurnTo(transform.position+attackDir);
	}

	//=== Damage taken.

	public float GetScrollsArmor() {
		int temp=0;
		if(scrolls!=null)
			foreach(Scroll s in scrolls) if(s) temp+=s.AddArmor();
		return temp;
	}

	/// <summary>
	/// An armor-piercing attacker cancels the unit's own armor, but scroll armor still counts. The
	/// total is capped at 100 and then multiplied by the terrain armor factor. For example, armor
	/// 30, scroll 10 and terrain 20 give 0.6 times 0.8, which is 0.48.
	/// </summary>
	public float GetArmorMul(Unit u) {
		int a;
		if(u && u.IgnoreArmor()) a=0;
		else
			a=(int)armor;

		a=(int)Mathf.Min(a+GetScrollsArmor(), 100);
		return (1-a*0.01f)*(1-Map.GetArmor(pos)*0.01f);
		//Dirt armor
	}

	/// <summary>
	/// Works like GetArmorMul, but uses shield instead of armor.
	/// </summary>
	public float GetShieldMul(Unit u) {
		int s;
		if(u && u.IgnoreArmor()) s=0;
		else
			s=shield;

		s=(int)Mathf.Min(s+GetScrollsArmor(), 100);
		return (1-s*0.01f)*(1-Map.GetArmor(pos)*0.01f);
		//Dirt armor
	}

	public float GetHeigthMul(Unit attacker) {
		if(attacker.attackRange==1)
			return 1;
		else {
			float difH=attacker.transform.position.y-transform.position.y;
			// Each unit of height the ranged attacker has above the target adds 5 percent, clamped
			// to between 0.5 and 1.5; for example, 4 higher gives 1.2.
			return Mathf.Clamp(1+difH*0.05f, 0.5f, 1.5f);
		}
	}

	public float GetTakenDamage(float damage, Unit attacker) {
		// Damage with no attacker is passed through unchanged. Ranged hits use shield and height,
		// and melee hits use armor.
		if(!attacker) return damage;
		if(attacker.attackRange>1) {
			damage*=GetShieldMul(attacker);
			damage*=GetHeigthMul(attacker);
		} else {
			damage*=GetArmorMul(attacker);
		}

		return damage;
	}

	public int GetMaxHeal() {
		return (int)(maxHP-HP);
	}

	public void Heal(int h) {
		// HP never rises above maxHP.
		HP=Mathf.Min(maxHP, HP+Mathf.Min(h, GetMaxHeal()));
	}

	public void Hit(float damage, Unit attacker) {

		Unit u=this;

		// Dead and neutral units ignore hits. An attacker's scroll is applied before damage unless
		// the unit is magic-immune.
		if(HP<1 || party==eParty.neutral) return;

		if(attacker)
			if(attacker.attackScroll!=eScroll.none) {
				if(!immuneToMagic)
					AddScroll((int)attacker.attackScroll);
			}

		// Attacker-less damage does nothing to magic-immune units.
		if(!attacker)
			if(immuneToMagic) return;

		float takenDamage = GetTakenDamage(damage, attacker);

		FlyingNumber.Show(takenDamage, transform.position+Vector3.up*2);

		HP-=takenDamage;

		//=== Unit must die
		if(HP<1) {

			// On death, HP and count drop to zero, the icon and collider go, and scrolls are
			// cleared; the leader object itself remains.
			HP=0;
			count=0;

			if(floatingIcon) Destroy(floatingIcon);
			GetComponent<MeshCollider>().enabled=false;
			UI_UnitsWindow.UpdateButtons();
			u.ClearScrolls();
			VoiceManager.PlayDelayed(this, eVO.dead, 0.6f);
			EnemyInfoWindow.UpdateNow();
		} else {
			// Survivors have their view range raised to 99.
			viewRange=99;
			// The count follows remaining HP share, rounded up, and never grows. For example, 350
			// of 900 is 3.5 of 9, which becomes 4.
			count=(int)Mathf.Min(count, Mathf.Ceil(GetCondition()*maxCount));

			if(attacker) {
				if(HP<maxHP/2)
					VoiceManager.PlayDelayed(this, eVO.hitWeak, 0.6f);
				else
					VoiceManager.PlayDelayed(this, eVO.hit, 0.6f);
			} else {
				if(HP<maxHP/2)
					VoiceManager.PlayDelayed(this, eVO.hitWeak, 0.6f);
				else
					VoiceManager.PlayDelayed(this, eVO.hit, 0.6f);
			}

			if(attacker)
				TurnTo(attacker.transform.position);
		}

		if(!simple) {
			// Every slot from count up to maxCount plays Die, including soldiers killed by earlier
			// hits.
			for(int i=count; i<maxCount; i++) {
				if(soldier[i]) StartCoroutine(soldier[i].Die());
			}
		}
	}

	public void Remove() {
		GetComponent<MeshCollider>().enabled=false;
		HP=0;
		UI_UnitsWindow.UpdateButtons();
		// Destroys the soldiers first, because they are separate objects parented to a different
		// object, not to this unit.
		foreach(AnimatedCharacter u in soldier) if(u) Destroy(u.gameObject);
		Destroy(gameObject);
	}

	public string GetInfo() {

		//Description
		string text="";
		// Each property adds its own translated line, starting with a line break.
		if(info!="") text=text+"\n" + Trl.Get(info);

		//Regeneration
		Regeneration r=GetComponent<Regeneration>();
		if(r && r.Get()>0)
			text=text + "\n" + Trl.GetFormat("tRegeneration", ""+r.Get());

		if(ignoreArmor) //Ignore armor
			text=text+"\n" + Trl.Get("tArmorPiercing");

		if(!CanMoveAndAttack()) //Can not shoot and move
			text=text+ "\n" + Trl.Get("tMoveOrShoot");

		if(pikes) //Pikes
			text=text+ "\n" + Trl.Get("tAgainstCalvary");

		if(immuneToMagic) //Immune
			text=text+ "\n" + Trl.Get("tImmuneToMagic");

		if(charge) //Cavalry
			text=text+ "\n" + Trl.Get("tChargeAbility");

		if(canUseScrolls && party==eParty.player) //Can use scrolls
			text=text+ "\n" + Trl.Get("tCanUseScrolls");
		
		//Scrolls
		if(scrolls!=null) {
			// Each active scroll line shows its name, its remaining turns and a translated turn
			// suffix.
			string tri=Trl.Get("tTurnInitials");
			foreach(Scroll s in scrolls)
				if(s) text=text+"\n" + Trl.Get("tScroll_"+s.GetIDInt())+" "+s.GetTurns()+tri;
		}

		return text;
	}


	public string GetText() {
		if(HP<=0) return "";

		int damage=(int)GetAttack();
		int attackCount=GetAttackCount();

		// A null attacker means nothing is ignored, so the displayed percentages include scroll
		// and terrain armor. For example, armor 30 on neutral terrain shows 30%.
		int _armor=(int)Mathf.Round((1-GetArmorMul(null))*100);
		int _shield=(int)Mathf.Round((1-GetShieldMul(null))*100);

		int intHP=(int)HP;

		//Description
		string text=uName;
		if(upgradeVal>0 && !simple) text=text+"\n" + Trl.Get("tLevelShort")+" "+upgradeVal+"   ";
		else text=text + "\n";

		//Hp
		text=text+Trl.Get("tHPShort")+" "+intHP;

		//Armor
		bool hasDefence=(_armor>0 || _shield>0);
		if(hasDefence) text=text+"\n"+Trl.Get("tArmourShort")+" "+_armor+"% / "+_shield+"%";

		//Damage
		if(damage>0) {
			text=text+"\n"+Trl.Get("tDamageShort")+" ";
			// Shows the total per attack: per-soldier damage times the number of attacking
			// soldiers.
			if(attackCount>1)
				text=text+""+(attackCount*damage);
			else
				text=text+""+damage;

			//Range
			if(!hasDefence) {
				// Every branch below pads the text to exactly three line breaks after the name, so
				// the panel always has four lines while the unit is alive.
				if(attackRangeMin>1)
					text=text+"\n"+Trl.Get("tRangeShort")+" "+attackRangeMin+" - "+attackRange;
				else if(attackRange>1) text=text+"\n"+Trl.Get("tRangeShort")+" "+attackRange;
				else text=text+"\n";
			}
		} else if(damage<0) {
			//Heal Power
			text=text+"\n" + Trl.Get("tHealShort")+" "+(-damage);

			//Range
			if(!hasDefence)
				if(attackRange>1) text=text+"\n"+Trl.Get("tRangeShort")+" "+attackRange;
				else text=text+"\n";
		} else {
			if(hasDefence)
				text=text+"\n";
			else
				text=text+"\n\n";
		}

		return text;
	}

	public int TeleportCost() {
		// The cheap-teleport upgrade halves the cost using integer division, so 15 becomes 7.
		if(Upgrades.GetParam((int)eUpgrade.cheapTeleport).GetVal()>0)
			return teleportCost/2;
		else
			return teleportCost;
	}

	public string GetTextForUpgrades() {
		int tSize=Mathf.Min(count, Player.GetTeamSize());

		//Real count
		int damageCount=(attackRange>1) ? tSize : Mathf.Min(3, tSize);

		// The lines are count, HP, armor, shield, damage, range, move, recruit price and teleport
		// cost. Healers show 0 damage because attack is clamped at zero.
		string text="" + tSize
					+ "\n" + (HP*tSize)
					+ "\n" + armor+"%"
					+ "\n" + shield+"%"
					+ "\n" + (Mathf.Max(0, attack)*damageCount)
					+ "\n";
		if(attackRangeMin>1)
			text=text + attackRangeMin + " - " + attackRange;
		else
			text=text + attackRange;

		text=text+"\n"+moveRange;

		text=text+"\n"+RecruitPrice();
		text=text+"\n"+TeleportCost();

		return text;
	}

	public int recruitPrice=50;

	public int RecruitPrice() {
		UParam u=Upgrades.GetParam((int)upgrade);
		// Each unit already counted in the upgrade raises the price by half; for example, base 50
		// with 2 counted units gives 100.
		if(u) return (int)(recruitPrice*(1+0.5f*u.unitsCount));
		return recruitPrice;

	}

	public string GetTextForUnitSlot() {
		int tSize=Mathf.Min(count, Player.GetTeamSize());

		//Real count
		int damageCount=tSize;
		// Melee shows three attackers at most, matching GetAttackCount for squads of four or more.
		if(attackRange==1) damageCount=Mathf.Min(tSize, 3);

		string text="" + tSize
					+ "\n" + (HP*tSize)
					+ "\n" + armor+"%"
					+ "\n" + shield+"%"
					+ "\n" + (damageCount*Mathf.Max(0, attack))
					+ "\n";
		if(attackRangeMin>1)
			text=text + attackRangeMin + " - " + attackRange;
		else
			text=text + attackRange;

		text=text+"\n"+moveRange;

		text=text+"\n"+TeleportCost();

		return text;
	}

	//=== Battle

	// == Returns true if unit is alive and have hp
	public bool IsAlive() { return HP>0; }

	/// <summary>
	/// A hidden gate stays alive but no longer blocks movement.
	/// </summary>
	public bool IsObstacle() { return IsAlive() && !hideGate; }

	public void HideGate() {
		hideGate=true;
		GetComponent<MeshCollider>().enabled=false;
	}

	public void ShowGate() {
		hideGate=false;
		GetComponent<MeshCollider>().enabled=true;
	}

	public void ShowBodies(bool show) {
		if(soldier==null || simple) return;
		// Toggles only the dead-body slots from count to the end of the array.
		for(int i=count; i<soldier.Length; i++)
			if(soldier[i]) soldier[i].gameObject.SetActive(show);
	}

	public float GetAttackTime(Unit u) {
		float time=0;

		// Matches Attack's 0.2-second stagger. Full or ranged volleys take count times 0.2, and
		// three-soldier melee volleys take 0.6. Fast mode adds the soldier's attack animation
		// time, and hidden units add no timing.
		if(MUI_data.Get(eCheck.fastMode) && visible) {
			if(attackRange>1 || count<3)
				time=count*0.2f + soldier[0].GetAttackTime();
			else
				time = 0.6f + soldier[0].GetAttackTime();
		} else if(visible) {
			if(attackRange>1 || count<3)
				time=count*0.2f;
			else
				time = 0.6f;
		}

		// The missile flight time over the distance is always added; soldier[0] must exist.
		return time+soldier[0].GetMissileTime((u.transform.position-transform.position).magnitude);
	}

	//Rotate model correctly
	public void FixAngle() {
		//Rotation
		float angle = transform.eulerAngles.y;
		// Snaps yaw to the six hex facings at 30, 90, 150, 210, 270 and 330 degrees; for example,
		// 100 becomes 90 and 350 becomes 330.
		if(angle < 60)
			angle = 30;
		else if(angle < 120)
			angle = 90;
		else if(angle < 180)
			angle = 150;
		else if(angle < 240)
			angle = 210;
		else if(angle < 300)
			angle = 270;
		else
			angle = 330;

		Vector3 rot=transform.eulerAngles;
		rot.y=angle;
		transform.eulerAngles=rot;

		// Soldiers turn only when they exist and the unit is active, because StartCoroutine needs
		// an active object.
		if(soldier==null || !gameObject.activeSelf) return;

		//Turning soldiers
		for(int i=0; i<count; i++) if(soldier[i]) StartCoroutine(soldier[i].TurnToDirection(transform.forward));
	}

	public void TurnTo(Vector3 pos) {
		// Levelling the target height makes LookAt change yaw only.
		pos.y=transform.position.y;
		transform.LookAt(pos);

		FixAngle();
	}

	public void TurnBy(float angle) {
		// FixAngle below snaps the added angle onto the nearest hex facing range.
		float ang=transform.localEulerAngles.y+angle;
		Vector3 rot=transform.localEulerAngles;
		rot.y=ang;
		transform.localEulerAngles=rot;

		FixAngle();
	}

	public bool IsInRange(Unit u) {
		// The hex distance must fall between the minimum and maximum attack ranges, both
		// inclusive.
		int range=Map.Distance(pos, u.GetPos());
		return (range>=attackRangeMin && range<=attackRange);
	}

	//=== Scrolls
	public void NewTurnScrolls() {
		if(scrolls==null) return;

		foreach(Scroll s in scrolls) if(s) {
			// Each scroll first heals its regeneration amount, then advances its own turn count.
			Heal(s.RegenerateHealth());
			s.NewTurn();
		}
	}

	public bool HasScroll(eScroll scrollID) {
		if(scrolls!=null)
			foreach(Scroll s in scrolls)
				if(s && s.GetID()==scrollID) return true;
		return false;
	}

	private void ClearScrolls() {
		if(scrolls==null) return;
		foreach(Scroll s in scrolls) if(s) Destroy(s.gameObject);
		scrolls=null;
	}

	public string GetScrollsSave() {
		string save;
		int temp;
		if(scrolls==null) return "0";

		save="";
		int k=0;
		// Only scrolls with turns left are written, as id;turns; pairs; for example, two scrolls
		// give "3;2;5;1;". With none, the result is "0".
		foreach(Scroll s in scrolls) if(s && s.GetTurns()>0) {
			k++;
			temp=(int)s.GetID();
			save=save+temp+";"+s.GetTurns()+";";
		}

		return (k>=1) ? save : "0";
	}

	public void LoadScrollsFromSave(string s) {
		string[] parts=s.Split(';');
		// "0" splits into a single part and loads nothing. The trailing ';' leaves an empty last
		// part, which the i < Length-1 bound skips.
		if(parts.Length<2) return;

		for(int i=0; i<parts.Length-1; i+=2)
			AddScroll(int.Parse(parts[i]), int.Parse(parts[i+1]));
	}

	public void AddScroll(int id) { AddScroll(id, 0); }

	public void AddScroll(int id, int turns) {
		ScrollParam param=ScrollsParam.Get((eScroll)id);
		GameObject go=Instantiate(param.prefab, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent=transform;
		Scroll s=go.GetComponent<Scroll>();
		if(!s) s=go.AddComponent<Scroll>();
		// Zero turns means the scroll's default duration from its parameters.
		if(turns>0) s.SetData(param.id, turns); else s.SetData(param.id, param.turns);

		//== Adding scroll
		if(scrolls==null) {
			scrolls=new Scroll[1];
			scrolls[0]=s;
		} else {
			//== Replacing with equal
			for(int i=0; i<scrolls.Length; i++)
				if(scrolls[i] && scrolls[i].GetID()==s.GetID()) {
					// A scroll with the same id is replaced and its old object destroyed, so each
					// id appears at most once.
					Destroy(scrolls[i].gameObject);
					scrolls[i]=s;
					return;
				}

			//== Replacing empty
			for(int i=0; i<scrolls.Length; i++)
				if(!scrolls[i]) {
					// A slot whose scroll object was destroyed counts as empty and is reused
					// before the array grows.
					scrolls[i]=s;
					return;
				}

			//== Creating new
			Scroll[] temp=scrolls;
			// Otherwise the array grows by one, and the new scroll goes in the last slot.
			scrolls=new Scroll[temp.Length+1];
			scrolls[temp.Length]=s;
			for(int i=0; i<temp.Length; i++)
				scrolls[i]=temp[i];
		}
	}

	//=== Calculate offset
	public Vector3 Offset(int i) {
		// The formation is chosen by the current count, so i must be below it. Counts above seven
		// use the nine-slot table.
		switch(count) {
			case 1: return Vector3.zero;
			case 2: return offset_2[i]*0.9f;
			case 3: return offset_3[i]*0.9f;
			// Four and six soldiers reuse the first entries of the five- and seven-slot tables.
			case 4: return offset_5[i]*0.7f;
			case 5: return offset_5[i]*0.9f;
			case 6: return offset_7[i];
			case 7: return offset_7[i]*1.15f;
			default: return offset_9[i];
		}
	}

	//Undo move
	private Vector3 undoPos;
	private float undoDir;
	private int undoMoveRange;
	/// <summary>
	/// Must be called before a move so UndoMove has a position, facing and move range to restore.
	/// </summary>
	public void PrepareUndoMove() {
		undoPos=pos;
		undoDir=transform.eulerAngles.y;
		undoMoveRange=moveRange;
	}

	/// <summary>
	/// Restores cell, yaw and move range and clears the end-turn flag and charge state. Soldiers
	/// are repositioned only if they are currently visible.
	/// </summary>
	public void UndoMove() {
		pos=undoPos;
		endTurn=false;
		transform.position=Map.Cube2World(pos);
		Vector3 position=transform.position;
		position.y=Map.GetH(transform.position)+1;
		transform.position=position;

		float r=undoDir;
		Vector3 rot=transform.eulerAngles;
		rot.y=r;
		transform.eulerAngles=rot;

		moveRange=undoMoveRange;
		chargeMul=1;
		chargeDir=Vector3.zero;

		if(soldiersVisible) ShowSoldiers();

		FixAngle();
		// The icon's OnEnable is re-sent so it can refresh at the restored position.
		if(floatingIcon && floatingIcon.activeSelf) floatingIcon.SendMessage("OnEnable");
		if(party==eParty.player) floatingIcon.GetComponent<UnitIcon_Floating_New>().BuildMesh();
	}
}
