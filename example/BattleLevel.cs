// The host's part of a battle level: the objects that Unity's scene would hold, made from the game's classes.
using System;
using UnityEngine;

/// <summary>
/// Builds a battle scene from code and drives it the way a player would. Static fields keep the
/// objects that Build makes, so callers can click them and read their text.
/// </summary>
public static class BattleLevel
{
	public const string Name = "Mission_01";
	/// <summary>
	/// Set by UI(); ClickUI casts its rays through this camera so they reach objects on the MUI
	/// layer.
	/// </summary>
	public static Camera uiCamera;
	/// <summary>
	/// Set in Build; Load waits on fight.newTurnWindow, so Build must have run through the
	/// registered level before then.
	/// </summary>
	public static FightManager fight;
	/// <summary>
	/// Build fills these, and Program clicks them through ClickUI.
	/// </summary>
	public static GameObject endTurnButton, startTurnButton, undoButton, scrollsButton;
	/// <summary>
	/// Build fills these TextMeshes, and Program reads their text after each click.
	/// </summary>
	public static TextMesh unitText, unitInfo, infoText, victoryText, messageText;

	// the 25x25 map texture: . grass, f forest, r road, w water, x rock (no move), m mountain (no move, no shot)
	public static string[] map = {
		"mmmmmmmmmmmmmmmmmmmmmmmmm",
		"m.......................m",
		"m..ff.........ww........m",
		"m..ff........www....ff..m",
		"m.............w.....ff..m",
		"m..........r............m",
		"m..........r......xx....m",
		"m..........r............m",
		"m...rrrrrrrrrrrrrr......m",
		"m..........r............m",
		"m..........r.....ff.....m",
		"m..........r.....ff.....m",
		"m..xx......r............m",
		"m..........r............m",
		"m.......................m",
		"m.....fff...............m",
		"m.....fff.........mm....m",
		"m.......................m",
		"m.......................m",
		"m.......................m",
		"m...........ww..........m",
		"m...........ww..........m",
		"m.......................m",
		"m.......................m",
		"mmmmmmmmmmmmmmmmmmmmmmmmm" };

	/// <summary>
	/// Creates an object. With a parent it is attached and its local position reset to zero, so
	/// callers that want another spot must set localPosition afterwards.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null, string layer = null)
	{
		GameObject go = new GameObject(name);
		// Uses Unity's bool conversion, so a null or destroyed parent leaves the object at the
		// root.
		if (parent)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		// The layer is the named layer if one is given, else the parent's layer, else 0. For
		// example, Obj("MUI_Camera", ui) inherits MUI from ui, so everything under the UI root is
		// treated as UI by MUI_Input.
		go.layer = layer != null ? LayerMask.NameToLayer(layer) : parent ? parent.layer : 0;
		return go;
	}

	public static GameObject Visible(string name, GameObject parent = null, string tag = null, string layer = null)
	{
		GameObject go = Obj(name, parent, layer);
		// Each visible object gets its own new Diffuse material rather than a shared one.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		go.AddComponent<SceneArt>();
		// The tag is only set when one is given. Hexes() later looks copies up by this tag.
		if (tag != null) go.tag = tag;
		return go;
	}

	public static TextMesh Text(string name, GameObject parent, Vector3 pos)
	{
		GameObject go = Obj(name, parent);
		// Set after Obj, because Obj resets localPosition to zero when there is a parent.
		go.transform.localPosition = pos;
		go.AddComponent<SceneArt>();
		return go.AddComponent<TextMesh>();
	}

	// a clickable object: a box collider and, for the UI, a button that sends a message
	public static GameObject Button(string name, GameObject parent, Vector3 pos, GameObject target, string message)
	{
		GameObject go = Visible(name, parent);
		go.transform.localPosition = pos;
		// A 2x1x0.2 collider gives the rays from MUI_Input something to hit.
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
		// Without a target only the collider is added, and a click sends nothing from this object.
		if (target)
		{
			MUI_click_SendMessage b = go.AddComponent<MUI_click_SendMessage>();
			b.target = target;
			b.message = message;
		}
		return go;
	}

	static GameObject Hex(string name, string tag)
	{
		// Marker hexes go on the "hex" layer with no parent. The flat 4x0.2x4 collider makes them
		// clickable from the game camera.
		GameObject go = Visible(name, null, tag, "hex");
		go.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
		return go;
	}

	public static Texture2D MapTexture()
	{
		// 25x25 matches the size of every row and the number of rows in map.
		Texture2D t = new Texture2D(25, 25);
		for (int y = 0; y < 25; y++)
			for (int x = 0; x < 25; x++)
			{
				// Row y of the string array is written to pixel row y. The column index x picks
				// the character within that row.
				char c = map[y][x];
				// Any character not listed, including '.', gets the last colour (1,0,0).
				t.SetPixel(x, y, c == 'f' ? new Color(1, 0.5f, 0) : c == 'r' ? new Color(1, 1, 0) : c == 'w' ? new Color(0, 0, 0)
					: c == 'x' ? new Color(1, 0, 0.5f) : c == 'm' ? new Color(1, 0, 1) : new Color(1, 0, 0));
			}
		return t;
	}

	// the game camera looking at a hex from the pivot that CameraMove moves, over a ground collider
	public static GameObject Ground(Vector3 hex)
	{
		GameObject pivot = Obj("CameraPivot");
		// The pivot starts over the given cube coordinate, converted to world space by
		// Map.Cube2World.
		pivot.transform.position = Map.Cube2World(hex);
		GameObject cam = Obj("Camera");
		// The tag makes this camera Camera.main, which MUI_Input uses for its game-world rays.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 40;
		pivot.AddComponent<CameraMove>().cam = cam.transform;
		GameObject ground = Obj("Ground", null, "ground");
		// The centre (100,-0.5,55) with size 260x1x130 puts the collider's top at y=0. It spans x
		// from -30 to 230 and z from -10 to 120.
		ground.transform.position = new Vector3(100, -0.5f, 55);
		ground.AddComponent<BoxCollider>().size = new Vector3(260, 1, 130);
		return ground;
	}

	// the UI's root, seen by the UI camera that MUI_Input casts its rays from
	public static GameObject UI()
	{
		GameObject ui = Obj("UI", null, "MUI");
		// The UI root sits at y=500, far above the ground at about y=0, so the UI camera's view
		// holds only the UI.
		ui.transform.position = new Vector3(0, 500, 0);
		GameObject uiCam = Obj("MUI_Camera", ui);
		// The camera is 10 units back on -z and looks along +z at the UI plane.
		uiCam.transform.localPosition = new Vector3(0, 0, -10);
		uiCamera = uiCam.AddComponent<Camera>();
		uiCamera.orthographicSize = 10;
		// Passed in explicitly, so MUI_Input does not fall back to a Camera on its own object.
		uiCam.AddComponent<MUI_Input>().uiCamera = uiCamera;
		return ui;
	}

	// Unity's part: the battle level's objects
	public static void Build()
	{
		// Builds with the default set of units.
		Build(true);
	}

	public static void Build(bool withUnits)
	{
		// Runs first: it creates the camera tagged MainCamera, which the rays into the game world
		// need.
		Ground(new Vector3(10, 10, -20));
		Map m = Obj("Map").AddComponent<Map>();
		m.tex = MapTexture();
		m.terrain = Visible("Terrain");
		// The terrain's own material is replaced by a loaded resource. The as cast gives null if
		// the resource is not a Material.
		m.terrain.renderer.sharedMaterial = Resources.Load("Terrain/Teren_green") as Material;
		GameObject ui = UI();

		GameObject managers = Obj("Managers");
		managers.AddComponent<UnitManager>();
		managers.AddComponent<Mission>();
		managers.AddComponent<SaveLoadManager>();
		managers.AddComponent<KeyboardShortcuts>();
		KeyboardControl keys = managers.AddComponent<KeyboardControl>();
		// ScrollManager gets its own hex marker template, which is hidden at once.
		managers.AddComponent<ScrollManager>().hex2red = Hex("Hex2Red", "hexScroll");
		managers.GetComponent<ScrollManager>().hex2red.SetActive(false);

		GameObject fightGo = Obj("FightManager");
		fight = fightGo.AddComponent<FightManager>();
		GameObject ingame = Obj("IngameUI", ui);
		ingame.AddComponent<UI_Ingame>();
		fight.ingameUI = ingame;
		// The chained assignment stores the same button both in the static field and in
		// FightManager.
		endTurnButton = fight.endTurnButton = Button("EndTurn", ingame, new Vector3(15, -8, 0), fightGo, "EndTurn");
		undoButton = fight.undoMoveButton = Button("UndoMove", ingame, new Vector3(12, -8, 0), fightGo, "UndoMove");
		fight.newTurnWindow = Obj("NewTurnWindow", ui);
		startTurnButton = Button("StartTurn", fight.newTurnWindow, new Vector3(0, 0, 0), fightGo, "StartNewTurn");
		// The window starts hidden. Load waits until the game code shows it.
		fight.newTurnWindow.SetActive(false);
		fight.enemyTurnText = Text("EnemyTurnText", ui, new Vector3(0, 8, 0));
		fight.hex = Hex("HexMove", "hexMove");
		fight.hexAttack = Hex("HexAttack", "hexAttack");
		fight.hexHeal = Hex("HexHeal", "hexHeal");
		fight.hexJoin = Hex("HexJoin", "hexJoin");
		fight.hexSelect = Visible("HexSelect");
		fight.hexRange = Visible("HexRange");
		// Only the heal and join templates start hidden. The move and attack templates stay
		// active.
		fight.hexHeal.SetActive(false);
		fight.hexJoin.SetActive(false);
		// Twelve separate arrow pieces, one object each.
		fight.arrowMove = new GameObject[12];
		for (int i = 0; i < fight.arrowMove.Length; i++) fight.arrowMove[i] = Visible("ArrowMove" + i);
		fight.arrowAttack = Visible("ArrowAttack");
		fight.arrowHeal = Visible("ArrowHeal");
		fight.arrowMoveEnd = Visible("ArrowMoveEnd");
		// Keyboard shortcuts reuse the same button objects as the mouse.
		keys.mission_buttonEndTurn = endTurnButton;
		keys.mission_buttonUndoMove = undoButton;

		UnitWindow uw = Obj("UnitWindow", ui).AddComponent<UnitWindow>();
		unitText = uw.text = Text("Text", uw.gameObject, new Vector3(-17, 9, 0));
		unitInfo = uw.text2 = Text("Text2", uw.gameObject, new Vector3(-17, 6, 0));
		uw.bkg = Visible("Bkg", uw.gameObject);
		uw.portrait = Visible("Portrait", uw.gameObject).GetComponent<Renderer>();
		uw.progress = Visible("Progress", uw.gameObject).GetComponent<Renderer>();

		InfoWindow iw = Obj("InfoWindow", ui).AddComponent<InfoWindow>();
		infoText = iw.text = Text("Text", iw.gameObject, new Vector3(5, 9, 0));
		iw.bkg = Visible("Bkg", iw.gameObject);

		Message msg = Obj("Message", ui).AddComponent<Message>();
		messageText = msg.text = Text("Text", msg.gameObject, new Vector3(0, 5, 0));

		UI_Victory v = Obj("Victory", ui).AddComponent<UI_Victory>();
		v.window = Obj("Window", v.gameObject);
		victoryText = v.text = Text("Text", v.window, Vector3.zero);
		// Victory hides the in-game UI root, together with its buttons and windows.
		v.hideUI = new GameObject[] { ingame };

		UI_Chest chest = Obj("ChestWindow", ui).AddComponent<UI_Chest>();
		chest.hideUI = ingame;
		chest.window = Obj("Window", chest.gameObject);
		chest.text = new TextMesh[3];
		chest.icon = new Renderer[3];
		for (int i = 0; i < 3; i++)
		{
			// Three rows stepping down by 1: y = 0, -1, -2.
			chest.text[i] = Text("Text" + i, chest.window, new Vector3(0, -i, 0));
			chest.icon[i] = Visible("Icon" + i, chest.window).GetComponent<Renderer>();
		}
		chest.goldMaterial = new Material(Shader.Find("Diffuse"));
		// Clicking Close sends "Close" to the UI_Chest object.
		Button("Close", chest.window, new Vector3(0, -4, 0), chest.gameObject, "Close");

		// TextMesh is added before FlyingNumber because FlyingNumber's Awake reads the TextMesh to
		// clear its text.
		Obj("FlyingNumber").AddComponent<TextMesh>().gameObject.AddComponent<FlyingNumber>();
		// The text is parented to ui, not to the EnemyInfo object.
		Obj("EnemyInfo", ui).AddComponent<EnemyInfoWindow>().text = Text("Text", ui, new Vector3(15, 9, 0));

		UI_UnitsWindow units = Obj("UnitsWindow", ingame).AddComponent<UI_UnitsWindow>();
		units.icon = Visible("Icon", units.gameObject).AddComponent<UnitIcon>();
		units.icon.bkg = Visible("Bkg", units.icon.gameObject);
		units.icon.progress = Visible("Progress", units.icon.gameObject).GetComponent<Renderer>();
		units.icon.counter = Visible("Counter", units.icon.gameObject).GetComponent<Renderer>();
		units.icon.mat = new Material[8];
		for (int i = 0; i < 8; i++) units.icon.mat[i] = new Material(Shader.Find("Diffuse"));

		UI_ScrollsWindow scrolls = Obj("ScrollsWindow", ingame).AddComponent<UI_ScrollsWindow>();
		scrollsButton = scrolls.gameObject;
		// The scrolls button is the window object itself with a collider. It is on the MUI layer
		// by way of ingame and ui, so MUI_Input sends Click to it.
		scrollsButton.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
		scrollsButton.transform.localPosition = new Vector3(9, -8, 0);
		// The pop-up window hangs from ui rather than ingame, so victory does not hide it through
		// ingame.
		scrolls.window = Obj("Window", ui);
		scrolls.icon = Visible("Icon", scrolls.window).AddComponent<ScrollIcon>();
		scrolls.icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.2f);
		scrolls.icon.text = Text("Text", scrolls.icon.gameObject, Vector3.zero);
		keys.mission_buttonSwitchScrollsOn = keys.mission_buttonSwitchScrollsOff = scrollsButton;

		// Without units the level has only its map, UI and managers.
		if (!withUnits) return;
		// Each (x, y) is a cube coordinate; Spawn works out the third axis.
		Spawn("Units/human/Unit_Militia_1", 6, 9, eParty.player);
		Spawn("Units/human/Unit_Crossbow_1", 5, 10, eParty.player);
		Spawn("Units/human/Unit_Hero1_1", 6, 10, eParty.player);
		Spawn("Units/greenskin/Unit_Melee_1", 13, 9, eParty.enemy);
		Spawn("Units/greenskin/Unit_Bow_1", 14, 10, eParty.enemy);
	}

	public static Unit Spawn(string path, int x, int y, eParty party)
	{
		// Cube coordinates sum to zero, so (6,9) becomes (6,9,-15). Unity runs Awake during
		// Instantiate, before the party below is set.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), Map.Cube2World(new Vector3(x, y, -x - y)), Quaternion.identity);
		Unit u = go.GetComponent<Unit>();
		u.party = party;
		return u;
	}

	// a fresh game and the battle level loaded, its units ready and the new-turn window open
	public static void Load(string dataPath = null, Action build = null)
	{
		EngineHost.FreshStart(dataPath);
		// The method group picks the parameterless Build, which builds with units.
		EngineHost.RegisterLevel(Name, build ?? Build);
		Player.Init();
		Player.SetCurrentMission(Name);
		EngineHost.LoadLevel(Name);
		// Stops when the new-turn window shows, or when the limit of 10 is reached.
		EngineHost.RunUntil(() => fight.newTurnWindow.activeSelf, 10);
	}

	public static void ClickUI(GameObject button)
	{
		// Cast through the UI camera so the ray meets the MUI-layer button.
		EngineHost.ClickWorld(button.transform.position, uiCamera);
	}

	public static void ClickUnit(Unit u)
	{
		// Aims one unit above the unit's pivot.
		EngineHost.ClickWorld(u.transform.position + Vector3.up);
	}

	public static void ClickHex(GameObject hex)
	{
		EngineHost.ClickWorld(hex.transform.position);
	}

	// the active copies of a marker hex (FightManager makes them from its template)
	public static GameObject[] Hexes(string tag)
	{
		// FindObjectsOfType returns only active objects, so hidden templates are left out.
		return Array.FindAll((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), h => h.tag == tag);
	}
}
