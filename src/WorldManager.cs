/*
 * Turn controller for the hex world map. A tap on terrain selects a cell, stores it in static
 * fields (aPos, aNation, aField, aLevel) and picks a pending action, which DoAction later carries
 * out. The choice depends on the cell's owner and field type, and most choices open a window
 * through WorldmapWindows. EndTurn cycles through the nations; every nation other than ours passes
 * through AITurn, which ends its turn at once, so control comes back to the player. Start waits
 * seven frames before the first PlayerTurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WorldManager : MonoBehaviour {
	public eNation ourNation;
	private eNation activeNation;
	[System.NonSerialized]
	public static int actionsLeft = 1;
	/// <summary>
	/// A cell our nation must defend; x of -1 means nothing is pending.
	/// </summary>
	private Vector3 attackedField = new Vector3(-1, 0, 0);
	
	[System.NonSerialized]
	public static WorldManager instance;
	public Transform hex;
	private int mineralSearchPrice = 50;
	private int buildMinePrice = 100;
	private int buildVillagePrice = 100;
	private int buildTownPrice = 100;
	private int buildCapitolPrice = 100;
	private int buildCastlePrice = 100;
	private int cutForestIncome = 200;
	private bool terrainHit;
	[System.NonSerialized]
	public static Vector3 aPos;
	[System.NonSerialized]
	public static eNation aNation;
	[System.NonSerialized]
	public static int aField;
	[System.NonSerialized]
	public static int aLevel;
	[System.NonSerialized]
	public static eAct action;
	private bool[] alliance;

  public void Awake() {
    instance = this;
  }

  /// <summary>
  /// The seven empty yields let other components finish their own delayed setup before the first
  /// income and action count are taken.
  /// </summary>
  public IEnumerator Start() {
    MUI_Input.AddLayer("ground");
    Clear();
    activeNation = ourNation;
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    yield return null;
    PlayerTurn();
  }

  public static eNation GetOurNation() { return instance.ourNation; }
  
  /// <summary>
  /// Input is ignored outside our turn. A press on terrain sets terrainHit, a drag cancels it, and
  /// only a release over terrain with the flag still set counts as a tap.
  /// </summary>
  public void Update()  {
    if (activeNation != ourNation) return;
    if (MUI_Input.hitObject) {
      if (MUI_Input.hitObject.tag == "terrain") {
        terrainHit = true;
        return;
      }
      Clear();
      return;
    }
    if (MUI_Input.drag)  {
      terrainHit = false;
      Clear();
    }
    if (MUI_Input.bUp)  {
      if (MUI_Input.hitObjectUp)
        if (MUI_Input.hitObjectUp.tag == "terrain") {
          if (terrainHit) ProceedTerrainHit(MUI_Input.hitPoint);
        }
      terrainHit = false;
    }
  }
  
  /// <summary>
  /// Hides the selection marker by raising it to y = 100.
  /// </summary>
  public void Clear() {
      Vector3  p  = hex.position;
      p.y = 100;
      hex.position = p;
  }
  
  /// <summary>
  /// Selects a cell and decides the action. The branches are tried in order: our own cell gives a
  /// build or cut option by field type, then a neutral neighbour we can capture, then breaking an
  /// existing alliance, then the attack window, and last an alliance offer.
  /// </summary>
  public void ProceedTerrainHit(Vector3 wPos) {
    aPos = Map.World2Cube(wPos);
    aNation = Worldmap.GetNation(aPos);
    aField = (int) Worldmap.GetField(aPos);
    aLevel = Worldmap.GetLevel(aPos);
    // The marker is placed on the cell and then lowered to y = 0.5 so that it shows.
    hex.position = Map.Cube2World(aPos);
    {
        Vector3  p  = hex.position;
        p.y = 0.5f;
        hex.position = p;
    }

    if (aNation == ourNation) {
      switch(aField) {
      case (int) eField.forestSmall:
      case (int) eField.forest:
        action = eAct.cutForest;
        WorldmapWindows.Show(Trl.GetFormat("tCutForest", ""+Worldmap.nIncome[aField], ""+cutForestIncome), true);
        break;
      case (int) eField.empty: {
        // When gold is short, for example 80 against a price of 100, the confirm question is left
        // out and false is passed along with the text.
        bool bEnough = Player.GetGold() >= buildVillagePrice;
        WorldmapWindows.Show(Trl.GetFormat("tBuildVillage", ""+Worldmap.nIncome[(int)eField.village], ""+buildVillagePrice)+ 
          (bEnough ? "\n"+Trl.Get("tBuildQuestion") : "" ), bEnough);
        }
        action = eAct.buildVillage;
        break;
      case (int) eField.village: {
        bool bEnough = Player.GetGold() >= buildTownPrice;
        WorldmapWindows.Show(Trl.GetFormat("tBuildTown", ""+Worldmap.nIncome[(int)eField.village], ""+Worldmap.nIncome[(int)eField.town], ""+buildTownPrice)+ 
          (bEnough ? "\n"+Trl.Get("tBuildQuestion") : "" ), bEnough);
        }
        action = eAct.buildTown;
        break;
      case (int) eField.town: {
        bool bEnough = Player.GetGold() >= buildCapitolPrice;
        WorldmapWindows.Show(Trl.GetFormat("tBuildCapitol", ""+Worldmap.nIncome[(int)eField.town], ""+buildCapitolPrice)+ 
          (bEnough ? "\n"+Trl.Get("tBuildQuestion") : "" ), bEnough);
        }
        action = eAct.buildCapitol;
        break;
      // Capitol and castle cells open no window.
      case (int) eField.capitol:
        break;
      case (int) eField.castle:
        break;
      case (int) eField.hills: {
        bool bEnough = Player.GetGold() >= mineralSearchPrice;
        WorldmapWindows.Show(Trl.GetFormat("tExamineHills", ""+mineralSearchPrice)+ 
          (bEnough ? "\n"+Trl.Get("tSearchQuestion") : "" ), bEnough);
        }
        action = eAct.searchMinerals;
        break;
      case (int) eField.towerRuin: {
        bool bEnough = Player.GetGold() >= buildCastlePrice;
        WorldmapWindows.Show(Trl.GetFormat("tBuildCastle", ""+buildCastlePrice)+ 
          (bEnough ? "\n"+Trl.Get("tBuildQuestion") : "" ), bEnough);
        }
        action = eAct.buildCastle;
        break;
      case (int) eField.hillsRich: {
        bool bEnough = Player.GetGold() >= buildMinePrice;
        WorldmapWindows.Show(Trl.GetFormat("tBuildMine", ""+Worldmap.nIncome[(int)eField.mine], ""+buildMinePrice)+
          (bEnough ? "\n"+Trl.Get("tBuildQuestion") : "" ), bEnough);
        }
        action = eAct.buildMine;
        break;
      }
    }
    else if (aNation == eNation.none && CanAttack(aPos) && actionsLeft > 0) {
      action = eAct.captureField;
      WorldmapWindows.Show(
        Trl.GetFormat(
            "tField_"+aField,
            ""+Mathf.Abs(Worldmap.nIncome[aField])
        ) + "\n"+
          Trl.Get("tCaptureQuestion"),
        true);
    } else if (IsAlliance((int)aNation)) {
      action = eAct.breakAlliance;
      WorldmapWindows.Show(Trl.GetFormat("tBreakAlliance", GetNationName((int)aNation)), true);
    } else if (CanAttack(aPos) && actionsLeft > 0) {
      WorldmapWindows.Show(eWindow.attackField);
    } else if (CanAlliance((int)aNation)) {
      action = eAct.startAlliance;
      bool bEnough = Player.GetGold() >= AlliancePrice((int)aNation);
      WorldmapWindows.Show(Trl.GetFormat("tStartAlliance", GetNationName((int)aNation), ""+AlliancePrice((int)aNation))+
        (bEnough ? "\n"+Trl.Get("tStartAllianceQuestion") : "" ), bEnough);
    }
  }
  
  public string GetNationName(int a) {
    return Trl.Get("tNationName_"+a);
  }
  
  /// <summary>
  /// Every nation has the same price of 100.
  /// </summary>
  public int AlliancePrice(int a) {
    return 100;
  }
  
  public bool CanAlliance(int a) {
    return !IsAlliance(a) && aNation != eNation.none;
  }
  
  /// <summary>
  /// One flag per nation, all cleared.
  /// </summary>
  public void InitAlliance() {
      alliance = new bool[(int)eNation.num];
      for (int i = 0; i < alliance.Length; i++) alliance[i] = false;
  }

  public bool IsAlliance(int a) {
    // If the flags were never created, every nation counts as not allied.
    return alliance != null ? alliance[a] : false;
  }

  public void DoAlliance(int a) {
    // The flags are created on the first alliance.
    if (alliance == null) InitAlliance();
    alliance[a] = true;
  }

  public void BreakAlliance(int a) {
    if (alliance == null) return;
    alliance[a] = false;
  }

  /// <summary>
  /// True only if the cell can be entered, is neither allied nor ours, and at least one neighbour
  /// belongs to our nation.
  /// </summary>
  public bool CanAttack(Vector3 mPos) {
    if (!Worldmap.CanEnter(mPos)) return false;
    eNation n = Worldmap.GetNation(mPos);
    if (IsAlliance((int)n)) return false;
    if (n == ourNation) return false;
    Vector3[] nbrs = Map.Neighbours(mPos);
    for (int i = 0; i < nbrs.Length; i++) if (Worldmap.GetNation(nbrs[i]) == ourNation) return true;
    return false;
  }

  public void EndTurn() {
    Clear();
    // Steps to the next value of the nation enum and wraps from num back to human1.
    activeNation = activeNation+1;
    if (activeNation == eNation.num) activeNation = eNation.human1;
    if (activeNation == ourNation) PlayerTurn();
    else AITurn();
  }

  public void PlayerTurn() {
    Player.AddGold(Worldmap.CountNationIncome(ourNation));
    // Each capitol we own gives one action this turn, so with no capitol no capture is possible.
    actionsLeft = Worldmap.CountFields(eField.capitol, ourNation);
    Debug.Log("actionsLeft "+actionsLeft+" "+ourNation);
    // A pending attacked cell is shown once in the defend window, and then its marker is reset to
    // -1.
    if (attackedField.x >= 0) {
      aPos = attackedField;
      attackedField.x = -1;
      aNation = Worldmap.GetNation(aPos);
      WorldmapWindows.Show(eWindow.defendField);
    }
  }

  public void AITurn() {
    Debug.Log("Turn : " + activeNation);
    EndTurn();
  }

  /// <summary>
  /// Carries out the action stored by ProceedTerrainHit against the selected cell. Build actions
  /// charge their price, change the field and redraw the hexes at once.
  /// </summary>
  public IEnumerator DoAction() {
    switch(action) {
    case eAct.startAlliance:
      Player.AddGold(-AlliancePrice((int)aNation));
      DoAlliance((int)aNation);
      break;
    case eAct.breakAlliance:
      BreakAlliance((int)aNation);
      break;
    case eAct.captureField:
      if (actionsLeft < 0) yield break;
      actionsLeft--;
      Worldmap.SetNation(aPos, ourNation);
      break;
    case eAct.searchMinerals:
      Player.AddGold(-mineralSearchPrice);
      {
        // The parity of x + y decides the result: for x = 3 and y = 4, i = 7 and 7 % 2 = 1, so the
        // field becomes hillsRich + 1.
        int i = (int)(aPos.x + aPos.y);
        Worldmap.SetField(aPos, (int)eField.hillsRich + (i%2));
      }
      WorldmapHex.UpdateNow();
      // Waits one frame after the redraw before the result message.
      yield return null;
      if (Worldmap.GetField(aPos) == eField.hillsEmpty)
        WorldmapWindows.Show(Trl.Get("tMineralsNotFound"), false);
      else WorldmapWindows.Show(Trl.Get("tMineralsFound"), false);
      break;
    case eAct.buildMine:
      Player.AddGold(-buildMinePrice);
      Worldmap.SetField(aPos, (int)eField.mine);
      WorldmapHex.UpdateNow();
      break;
    case eAct.buildVillage:
      Player.AddGold(-buildVillagePrice);
      Worldmap.SetField(aPos, (int)eField.village);
      WorldmapHex.UpdateNow();
      break;
    case eAct.buildCastle:
      Player.AddGold(-buildCastlePrice);
      Worldmap.SetField(aPos, (int)eField.castle);
      WorldmapHex.UpdateNow();
      break;
    case eAct.buildTown:
      Player.AddGold(-buildTownPrice);
      Worldmap.SetField(aPos, (int)eField.town);
      WorldmapHex.UpdateNow();
      break;
    case eAct.buildCapitol:
      Player.AddGold(-buildCapitolPrice);
      Worldmap.SetField(aPos, (int)eField.capitol);
      WorldmapHex.UpdateNow();
      break;
    case eAct.cutForest:
      Player.AddGold(cutForestIncome);
      // Cutting thins a forest to a small forest and then to empty ground, so one forest pays
      // cutForestIncome twice.
      if (Worldmap.GetField(aPos) == eField.forest)
        Worldmap.SetField(aPos, (int)eField.forestSmall);
      else
        Worldmap.SetField(aPos, (int)eField.empty);
      WorldmapHex.UpdateNow();      
      break;    
    }
  }
}
