/*
 * Tests worldmap turns on an 8×8 hex map that `Build` creates from the `fields` and `nations`
 * strings. Each test calls `Load`, which registers `Build` as the level, starts it, sets gold and
 * runs ten steps. Tests then click hexes or UI buttons and check the field, nation, hex index,
 * colour and gold. The `question` window has the Yes button; the `info` window only shows text.
 * `Shown` reads whichever window is open.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleLevel;

public class WorldmapTests
{
	// fields by row y (x across): . empty f forest s small forest h hills v village t town c capitol m mountains r tower ruin
	static string[] fields = { "mmmmmmmm", "m.rhhr.m", "m.cf...m", "mtvs...m", "m......m", "m......m", "m....vvm", "mmmmmmmm" };
	/// <summary>
	/// Each digit becomes an `eNation` by subtracting '0'. Rows may be shorter than 8 or empty, and
	/// '.' means no nation.
	/// </summary>
	static string[] nations = { "", "..111", ".111", ".111", "", "", ".....22", "" };
	static GameObject yes, endTurn, question, info;
	static WorldmapHex[] hexes;
	static Worldmap wm;
	static Transform zoom;

	/// <summary>
	/// Cube coordinates always sum to zero, so z is −x−y.
	/// </summary>
	static Vector3 P(int x, int y) => new Vector3(x, y, -x - y);

	static void Build()
	{
		Ground(P(3, 4)).tag = "terrain";
		Obj("LoadPlayer").AddComponent<LoadPlayerPrefab>();
		GameObject u = UI();

		GameObject g = Obj("Worldmap");
		g.AddComponent<MeshFilter>();
		g.AddComponent<MeshRenderer>();
		wm = g.AddComponent<Worldmap>();
		wm.mapGenerator = g.AddComponent<MapGenerator>();
		wm.mapGenerator.vertX = wm.mapGenerator.vertZ = 8;
		// Thirteen colours with distinct red channels, so a colour compared by `ColourAt`
		// identifies one nation index.
		wm.nationColor = Enumerable.Range(0, 13).Select(i => new Color(i / 13f, 1, 0, 1)).ToArray();
		WorldManager m = Obj("WorldManager").AddComponent<WorldManager>();
		m.ourNation = eNation.human1;
		m.hex = Visible("Hex").transform;
		// Row-major order: hex (x, y) sits at x + y*8, the same order `ColourAt` uses for mesh
		// colours.
		hexes = new WorldmapHex[64];
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 8; x++)
			{
				GameObject h = Visible("Hex" + x + y);
				h.transform.position = Map.Cube2World(P(x, y));
				h.AddComponent<MeshFilter>();
				hexes[x + y * 8] = h.AddComponent<WorldmapHex>();
				// Every letter used in `fields` must appear in this string. Otherwise `IndexOf`
				// gives −1 and the table lookup throws.
				int k = ".fshvtcmr".IndexOf(fields[y][x]);
				hexes[x + y * 8].index = new[] { 0, 20, 24, 11, 15, 12, 14, 13, 0 }[k];
				// Position 8 is 'r', which gets a tower-ruin map object.
				if (k == 8) h.AddComponent<WorldmapElement>().mapObject = eField.towerRuin;
				if (x < nations[y].Length && nations[y][x] != '.')
				{
					GameObject n = Obj("Nation");
					n.transform.position = h.transform.position;
					n.AddComponent<WorldmapNation>().nation = (eNation)(nations[y][x] - '0');
				}
			}

		WorldmapWindows ww = Obj("Windows", u).AddComponent<WorldmapWindows>();
		// The order fixes which window is `question` and which is `info`.
		ww.windows = new[] { question = Window(u, m.gameObject, true), info = Window(u, m.gameObject, false) };
		endTurn = Button("EndTurn", u, new Vector3(-16, -9, 0), m.gameObject, "EndTurn");
		ZoomMap z = Visible("MiniMap", u).AddComponent<ZoomMap>();
		z.zoomWithMe = Visible("MiniMapFrame", u).transform;
		zoom = z.transform;
	}

	static GameObject Window(GameObject u, GameObject manager, bool ask)
	{
		ActionWindow w = Obj(ask ? "Question" : "Info", u).AddComponent<ActionWindow>();
		w.text = Text("Text", w.gameObject, Vector3.zero);
		w.bkg = Visible("Bkg", w.gameObject).transform;
		w.icon = Visible("Icon", w.gameObject).transform;
		w.icons = Enumerable.Range(0, 13).Select(i => new Material(Shader.Find("Diffuse"))).ToArray();
		if (ask) yes = Button("Yes", w.gameObject, new Vector3(16, -9, 0), manager, "DoAction");
		Button(ask ? "No" : "Ok", w.gameObject, new Vector3(13, -9, 0), manager, "Clear");
		// Each button, Yes/No or Ok, closes its own window.
		foreach (MUI_click_SendMessage b in w.GetComponentsInChildren<MUI_click_SendMessage>())
			b.gameObject.AddComponent<WindowButton>().close = w.gameObject;
		// Starts hidden, so `Shown` returns null until the game opens the window.
		w.gameObject.SetActive(false);
		return w.gameObject;
	}

	static void Load(int gold = 1000)
	{
		EngineHost.FreshStart();
		EngineHost.RegisterLevel("Worldmap", Build);
		EngineHost.LoadLevel("Worldmap");
		Player.SetGold(gold);
		EngineHost.Step(10);
	}

	static void Click(int x, int y)
	{
		EngineHost.ClickWorld(Map.Cube2World(P(x, y)));
		EngineHost.Step(2);
	}

	static void Press(GameObject b)
	{
		EngineHost.ClickWorld(b.transform.position, uiCamera);
		EngineHost.Step(3);
	}

	/// <summary>
	/// Null means the window is closed.
	/// </summary>
	static string Shown(GameObject w) => w.activeSelf ? w.GetComponent<ActionWindow>().text.text : null;

	static Color ColourAt(int x, int y) => wm.GetComponent<MeshFilter>().sharedMesh.colors[x + y * 8];

	[Fact]
	public void AFreeFieldIsCapturedBuiltOnAndPaysAtTheEndOfTheTurn()
	{
		Load();
		// Loading with 1000 gold is expected to add 43.
		Assert.Equal(1043, Player.GetGold());
		Assert.Equal(wm.nationColor[1], ColourAt(2, 2));
		Click(4, 2);
		Assert.Equal("Empty land. Income 1.\nCapture it?", Shown(question));
		Press(yes);
		Assert.Equal(eNation.human1, Worldmap.GetNation(P(4, 2)));
		Assert.Equal(wm.nationColor[1], ColourAt(4, 2));
		Assert.Equal(0, WorldManager.actionsLeft);
		Click(4, 2);
		Assert.StartsWith("Build a village", Shown(question));
		Press(yes);
		Assert.Equal(eField.village, Worldmap.GetField(P(4, 2)));
		Assert.Equal(15, hexes[4 + 2 * 8].index);
		Assert.Equal(943, Player.GetGold());
		Press(endTurn);
		// Ending the turn is expected to pay 48 gold.
		Assert.Equal(943 + 48, Player.GetGold());
		Assert.Equal(1, WorldManager.actionsLeft);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OurFieldsOfferWhatTheirKindAllowsAndTheActionChangesFieldAndGold()
	{
		Load();
		// Each row clicks a hex, checks the prompt's start, confirms, then checks the new field,
		// hex index and gold. Gold goes 1043 → 1243 → 1443 from the two forest cuts, then down 100
		// for each of the four builds to 1043.
		foreach (var (x, y, ask, f, i, gold) in new[] {
			(3, 2, "Cut the forest: income 3", eField.forestSmall, 24, 1243), (3, 2, "Cut the forest: income 2", eField.empty, 0, 1443),
			(1, 2, "Build a village", eField.village, 15, 1343), (2, 3, "Turn the village", eField.town, 12, 1243),
			(1, 3, "Turn the town", eField.capitol, 14, 1143), (2, 1, "Build a castle", eField.castle, 16, 1043) })
		{
			Click(x, y);
			Assert.StartsWith(ask, Shown(question));
			Press(yes);
			Assert.Equal(f, Worldmap.GetField(P(x, y)));
			Assert.Equal(i, hexes[x + y * 8].index);
			Assert.Equal(gold, Player.GetGold());
		}
		// A capitol and a castle offer nothing, so no window opens.
		Click(1, 3);
		Click(2, 1);
		Assert.False(question.activeSelf || info.activeSelf);
		Press(endTurn);
		Assert.Equal(2, WorldManager.actionsLeft);
		// The end of the turn adds 50 to 1043.
		Assert.Equal(1093, Player.GetGold());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void HillsAreSearchedForGoldAndOnlyFoundMineralsTakeAMine()
	{
		Load();
		Click(3, 1);
		Assert.Equal("Search the hills for minerals for 50 gold.\nSearch?", Shown(question));
		Press(yes);
		Assert.Equal(eField.hillsRich, Worldmap.GetField(P(3, 1)));
		Assert.Equal(22, hexes[3 + 8].index);
		Assert.Equal("Minerals found! You can build a mine.", Shown(info));
		Click(3, 1);
		Assert.StartsWith("Build a mine: income 15", Shown(question));
		Press(yes);
		Assert.Equal(eField.mine, Worldmap.GetField(P(3, 1)));
		Assert.Equal(5, hexes[3 + 8].index);
		Click(4, 1);
		Press(yes);
		Assert.Equal(eField.hillsEmpty, Worldmap.GetField(P(4, 1)));
		Assert.Equal("No minerals here.", Shown(info));
		Click(4, 1);
		Assert.Null(Shown(question));
		// Two 50-gold searches make up 100 of the 200 spent; the mine makes up the rest.
		Assert.Equal(1043 - 200, Player.GetGold());
	}

	[Fact]
	public void WithoutEnoughGoldTheWindowOnlyTellsThePrice()
	{
		Load(0);
		foreach (var (x, y, t) in new[] { (1, 2, "Build a village: income 5, price 100 gold."),
			(3, 1, "Search the hills for minerals for 50 gold."), (5, 6, "Ally with Brenmark for 100 gold.") })
		{
			Click(x, y);
			Assert.Null(Shown(question));
			Assert.Equal(t, Shown(info));
		}
		// Nothing was bought, so only the 43 added at load remains.
		Assert.Equal(43, Player.GetGold());
	}

	[Fact]
	public void OnlyAFreeEnterableNeighbourIsCapturedAndOnlyWhileActionsAreLeft()
	{
		Load();
		// (0, 2) is mountain and (6, 4) is far from our fields, so neither click opens a window.
		Click(0, 2);
		Click(6, 4);
		Assert.False(question.activeSelf || info.activeSelf);
		Click(5, 1);
		Assert.Equal("Tower ruin. Income 0.\nCapture it?", Shown(question));
		Press(yes);
		Assert.Equal(eNation.human1, Worldmap.GetNation(P(5, 1)));
		// The capture used up the turn's action, so no question is shown until the end of the
		// turn.
		Click(4, 2);
		Assert.Null(Shown(question));
		Press(endTurn);
		Click(4, 2);
		Assert.StartsWith("Empty land", Shown(question));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AnotherNationIsOfferedAnAllianceForGoldThenItsBreak()
	{
		Load();
		Click(5, 6);
		Assert.Equal("Ally with Brenmark for 100 gold.\nMake the alliance?", Shown(question));
		Press(yes);
		// The alliance costs 100 of the 1043. Breaking it costs nothing, so gold stays 943.
		Assert.Equal(943, Player.GetGold());
		Click(6, 6);
		Assert.Equal("Break the alliance with Brenmark?", Shown(question));
		Press(yes);
		Click(6, 6);
		Assert.StartsWith("Ally with Brenmark", Shown(question));
		Assert.Equal(943, Player.GetGold());
	}

	[Fact]
	public void TheWheelZoomsTheMapWithinItsLimits()
	{
		Load();
		EngineHost.SetAxis("Mouse ScrollWheel", 5);
		EngineHost.Step();
		// The third argument compares to three decimal places.
		Assert.Equal(1.9f, zoom.localScale.x, 3);
		EngineHost.SetAxis("Mouse ScrollWheel", -5);
		EngineHost.Step();
		Assert.Equal(0.8f, zoom.localScale.x, 3);
	}
}
