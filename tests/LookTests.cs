/*
 * Builds a battle level for each test through the Level callback, which puts the visual, audio,
 * weather and map-element scripts on generated objects and keeps handles to them in static fields.
 * Each test calls Load, or BattleLevel.Load directly, so those fields point at the current level.
 * Tests then drive play with simulated clicks through Go and Hit. Until polls the engine for up to
 * ten seconds of game time per condition. Every test ends by asserting that the engine host logged
 * no errors.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using O = UnityEngine.Object;

public class LookTests
{
	/// <summary>
	/// Handles to the objects Level builds. Each Level call overwrites them, so they refer to the
	/// most recently loaded battle and are valid only after Load.
	/// </summary>
	static Unit M, E, C;
	static Lift lift;
	static GameObject tower, house;
	static Renderer hide;
	static UnitIcon_Floating old;
	static WomanColors woman;
	static TooltipManager tips;
	static Hint hint;
	static AudioClip a, b;
	static Rain rain;
	static Snow snow;
	static Reed reed;
	static OffsetTexture water;
	static SinMove sin;
	static RotateParticles rot;

	/// <summary>
	/// Cube coordinates keep x + y + z = 0, so the third is derived: Cube(6, 9) is (6, 9, -15).
	/// </summary>
	static Vector3 Cube(int x, int y) => new Vector3(x, y, -x - y);
	static Vector3 W(int x, int y) => Map.Cube2World(Cube(x, y));
	static GameObject V(string n, GameObject p = null) => BattleLevel.Visible(n, p);
	/// <summary>
	/// Puts a new component on a fresh visible object and returns that component, not the object.
	/// </summary>
	static T Add<T>(string n, GameObject p = null) where T : Component => V(n, p).AddComponent<T>();
	/// <summary>
	/// Sets the world position and a yaw in degrees, then returns the same object so placement
	/// chains into AddComponent.
	/// </summary>
	static GameObject At(GameObject g, Vector3 p, float y = 0)
	{
		g.transform.position = p;
		g.transform.eulerAngles = new Vector3(0, y, 0);
		return g;
	}

	// the battle level with the objects these scripts sit on
	static void Level()
	{
		BattleLevel.Build(false);
		GameObject hold = BattleLevel.Obj("Prefabs"), ui = GameObject.Find("UI"), nt = BattleLevel.fight.newTurnWindow;
		// The holder is deactivated, so the unit and lightning templates parented under it stay
		// out of play until they are instantiated.
		hold.SetActive(false);
		// M is renamed so Men can find its "M Soldiers" object. M and C are player units on hexes
		// (6, 9) and (15, 15).
		M = BattleLevel.Spawn("Units/human/Unit_Militia_1", 6, 9, eParty.player);
		C = BattleLevel.Spawn("Units/human/Unit_Militia_1", 15, 15, eParty.player);
		M.name = "M";
		M.GetComponent<Team>().team = eTeam.humanPlayer;
		SetupUnits su = BattleLevel.Obj("Enemies").AddComponent<SetupUnits>();
		// E is spawned on the player side but sits under the Enemies object carrying SetupUnits.
		// The team colour test expects it to end up an enemy with the enemy hex material.
		E = BattleLevel.Spawn("Units/greenskin/Unit_Melee_1", 9, 9, eParty.player);
		E.transform.parent = su.transform;
		// M's prefab is replaced by a clone whose character uses a Fire child with DragonFire as
		// its gun fire. M's attack therefore spawns the effect that the weather test waits for and
		// then sees removed.
		GameObject s = (GameObject)O.Instantiate(M.prefab), f = BattleLevel.Obj("Fire", s);
		s.transform.parent = hold.transform;
		f.AddComponent<ParticleSystem>();
		f.AddComponent<DragonFire>();
		s.GetComponent<AnimatedCharacter>().gunFire = f;
		M.prefab = s;

		// A wall on hex (6, 10) with 40 armour. The tests expect it to mark (5, 10) as wall too,
		// report 40 armour for (6, 10), and show four shield icons on (6, 10) and none on (5, 10).
		MapElement me = At(BattleLevel.Obj("Wall"), W(6, 10)).AddComponent<MapElement>();
		me.armorPercent = 40;
		me.mRight = true;
		// A box 5 high, centred 2.5 above hex (17, 15), has its top at 2.5 + 2.5 = 5, the height
		// where the lift test expects C's soldiers to stand.
		At(BattleLevel.Obj("Terrace", null, "wall"), W(17, 15) + Vector3.up * 2.5f).AddComponent<BoxCollider>().size = new Vector3(4, 5, 4);
		// The lift sits on (16, 15), next to the terrace, with its platform starting 5.1 above it.
		// The lift test needs the platform to drop below 1 and come back above 5.
		lift = At(BattleLevel.Obj("Lift"), W(16, 15)).AddComponent<Lift>();
		lift.gameObject.AddComponent<MapElement>().mapObject = eMapObject.lift;
		lift.platform = At(V("Platform", lift.gameObject), W(16, 15) + Vector3.up * 5.1f).transform;
		// The tower starts off its hex by (1.2, 3, 0.7) and yawed 47 degrees. The snap scripts are
		// expected to move it to hex (20, 20) at height 3, turn it to 60 degrees and then remove
		// themselves.
		tower = At(BattleLevel.Obj("Tower"), W(20, 20) + new Vector3(1.2f, 3, 0.7f), 47);
		tower.AddComponent<Snap2Map>();
		tower.AddComponent<SnapRotateY>();
		// The rock is expected to snap to (10, 2, 20), each coordinate cut down from (10.4, 2.7,
		// 20.9).
		At(BattleLevel.Obj("Rock"), new Vector3(10.4f, 2.7f, 20.9f)).AddComponent<SnapY>();
		// The house starts at yaw 100 and is expected to end at 90, with the hexes 2.5 units ahead
		// of and behind it both marked as house.
		house = At(BattleLevel.Obj("House"), W(20, 5) + new Vector3(1, 0, 1), 100);
		house.AddComponent<Snap2MapHouse>();

		ArmourIcon ai = BattleLevel.fight.hex.AddComponent<ArmourIcon>();
		ai.prefab = V("Shield", ai.gameObject);
		// The older floating icon gets eight counter materials. With count n it is expected to
		// show mat[n - 2], so a full unit of 9 uses mat[7], the last one.
		old = Add<UnitIcon_Floating>("OldIcon");
		old.progress = V("P", old.gameObject).renderer;
		old.counter = V("C", old.gameObject).renderer;
		old.mat = Enumerable.Range(0, 8).Select(i => new Material(Shader.Find("Diffuse"))).ToArray();
		((UI_UnitsWindow)O.FindObjectOfType(typeof(UI_UnitsWindow))).icon.gameObject.AddComponent<BoxCollider>();
		woman = Add<WomanColors>("Woman");
		// Only _Color2 is checked, and only for being one of these two colours.
		woman.colors = new[] { Color.red, Color.green };

		// The tooltip has a 0.5 second delay: the tooltip test hovers 0.3 seconds to see it still
		// hidden, and 0.7 seconds in total to see it shown.
		tips = BattleLevel.Obj("Tips", ui).AddComponent<TooltipManager>();
		tips.tooltipObject = BattleLevel.Obj("Tip", tips.gameObject);
		tips.tooltipBkg = V("Bkg", tips.tooltipObject);
		tips.tooltipText = BattleLevel.Text("Text", tips.tooltipObject, Vector3.zero);
		tips.showDelay = 0.5f;
		tips.upperLeftAnchor = BattleLevel.Text("UL", ui, new Vector3(-18, 10, 0)).gameObject;
		tips.lowerRightAnchor = BattleLevel.Text("LR", ui, new Vector3(18, -10, 0)).gameObject;
		// The end-turn button's tooltip key and shortcut. The test expects "End turn" followed by
		// a line naming the Space key.
		TooltipText tt = BattleLevel.endTurnButton.AddComponent<TooltipText>();
		tt.text = "tKbdShortcut_EndTurn";
		tt.kbdShortcut = KbdShortcut.EndTurn;
		// A hint text with an Icon child inside the new-turn window. The hint test expects the
		// text and the icon only on the third window.
		hint = BattleLevel.Text("Hint", nt, Vector3.up).gameObject.AddComponent<Hint>();
		V("Icon", hint.gameObject);

		// Two one-second clips after a null first entry. The sound test expects a to play right
		// after load, and b after the start-turn click closes the new-turn window.
		a = new AudioClip { length = 1 };
		b = new AudioClip { length = 1 };
		BattleLevel.Obj("Sound", ui).AddComponent<MUI_Sound>().clips = new[] { null, a, b };
		SoundOpenClose oc = nt.AddComponent<SoundOpenClose>();
		oc.soundOpen = eSoundMUI.es;
		oc.soundClose = eSoundMUI.Defeat;

		// Rain's lightning template lives under the inactive holder. The weather test waits for a
		// "Lightning(Clone)" and checks its light and sound.
		rain = Add<Rain>("Rain");
		Lightning l = Add<Lightning>("Lightning", hold);
		l.pLight = l.gameObject.AddComponent<Light>();
		l.gameObject.AddComponent<AudioSource>();
		l.clip = new[] { b };
		l.g = new Gradient();
		rain.lightningPrefab = l.gameObject;
		snow = Add<Snow>("Snow");
		reed = Add<Reed>("Reed");
		// Each weather mesh script gets a MeshFilter to fill. The reed mesh is expected to have
		// 300 vertices.
		foreach (Component c in new Component[] { rain, snow, reed }) c.gameObject.AddComponent<MeshFilter>();
		BattleLevel.Obj("Fog").AddComponent<SetupFog>().fogColor = Color.red;
		water = Add<OffsetTexture>("Water");
		sin = BattleLevel.Obj("Boat").AddComponent<SinMove>();
		rot = BattleLevel.Obj("Magic").AddComponent<RotateParticles>();
		// Grass on hex (15, 15), where C stands, so HideWhenUnit is expected to hide its renderer.
		hide = At(V("Grass"), W(15, 15)).AddComponent<HideWhenUnit>().renderer;
	}

	static void Load()
	{
		// Each Load uses a new temporary save directory, then presses start turn to close the
		// new-turn window so units take clicks at once.
		BattleLevel.Load(Directory.CreateTempSubdirectory("look").FullName, Level);
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
	}

	/// <summary>
	/// Returns whether the condition became true within the limit. The tests assert that result
	/// rather than ignore it.
	/// </summary>
	static bool Until(Func<bool> f) => EngineHost.RunUntil(f, 10);
	/// <summary>
	/// The true argument also searches inactive children of the soldiers object.
	/// </summary>
	static AnimatedCharacter[] Men(Unit u) => GameObject.Find(u.name + " Soldiers").GetComponentsInChildren<AnimatedCharacter>(true);
	/// <summary>
	/// Takes the first hex with the tag whose position maps back to the wanted cube. First throws
	/// if none matches.
	/// </summary>
	static GameObject Hex(string tag, int x, int y) => BattleLevel.Hexes(tag).First(h => Map.World2Cube(h.transform.position) == Cube(x, y));
	static T[] All<T>() => O.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

	/// <summary>
	/// Selects the unit and clicks the target move hex twice. The tooltip test shows that one click
	/// on an attack hex only previews the result, so the second click confirms.
	/// </summary>
	static void Go(Unit u, int x, int y)
	{
		BattleLevel.ClickUnit(u);
		BattleLevel.ClickHex(Hex("hexMove", x, y));
		BattleLevel.ClickHex(Hex("hexMove", x, y));
	}

	static void Hit()
	{
		// The selection hex showing again means the unit that moved can act. E at (9, 9) is next
		// to M's destination (8, 9).
		Until(() => BattleLevel.fight.hexSelect.activeSelf);
		BattleLevel.ClickHex(BattleLevel.Hexes("hexAttack")[0]);
		BattleLevel.ClickHex(BattleLevel.Hexes("hexAttack")[0]);
	}

	[Fact]
	public void SoldiersRunWhileTheirUnitWalksThenAttackAndDie()
	{
		Load();
		AnimatedCharacter s = Men(M)[0];
		// Soldiers idle before the move, run while the unit walks, and return to idle once it
		// stops.
		Assert.True(s.animation.IsPlaying("idle_03"));
		Go(M, 8, 9);
		Assert.True(Until(() => s.state == BodyState.move));
		Assert.True(s.animation.IsPlaying("run_fast"));
		Assert.True(Until(() => s.state == BodyState.idle));
		Assert.True(s.animation.IsPlaying("idle_03"));
		Hit();
		Assert.True(Until(() => Men(M).Any(m => m.state == BodyState.attack && m.animation.IsPlaying("attack_01"))));
		Assert.True(Until(() => Men(E).Any(m => m.state == BodyState.dead && m.animation.IsPlaying("death"))));
		// The number of soldiers still alive must match the unit's count after its losses.
		Assert.Equal(E.count, Men(E).Count(m => m.IsAlive()));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void IconsFollowTheirUnitsAndShowMenConditionAndArmour()
	{
		Load();
		// Gives the floating icons time to appear before picking the one nearest E, which starts
		// with 9 men.
		EngineHost.RunFor(1.1f);
		UnitIcon_Floating_New f = All<UnitIcon_Floating_New>().OrderBy(i => (i.transform.position - E.transform.position).sqrMagnitude).First();
		Assert.Equal(9, f.counter);
		UnitIcon[] list = All<UnitIcon>();
		// list[0] is checked against M's count, and clicking list[1] selects C.
		Assert.Same(list[0].mat[M.count - 2], list[0].counter.sharedMaterial);
		BattleLevel.ClickUI(list[1].gameObject);
		Assert.Same(C, FightManager.selected);
		BattleLevel.ClickUnit(M);
		Assert.Equal(4, Hex("hexMove", 6, 10).GetComponent<ArmourIcon>().gameobjects.Length);
		Assert.Empty(Hex("hexMove", 5, 10).GetComponent<ArmourIcon>().gameobjects);
		// The old icon is pointed at E by message, so its counter and progress follow E's losses.
		old.SendMessage("SetUnit", E);
		Go(M, 8, 9);
		// Clicking C's icon during M's move leaves M selected once the move ends.
		BattleLevel.ClickUI(list[1].gameObject);
		Assert.True(Until(() => BattleLevel.fight.hexSelect.activeSelf));
		Assert.Same(M, FightManager.selected);
		Hit();
		Assert.True(Until(() => E.count < 9 && f.counter == E.count));
		// The new icon floats 2 units above its unit, and the old icon faces the camera's
		// rotation.
		Assert.True((E.transform.position + Vector3.up * 2 - f.transform.position).magnitude < 0.01f);
		Assert.Same(old.mat[E.count - 2], old.counter.sharedMaterial);
		Assert.Equal(E.GetCondition(), old.progress.material.GetFloat("_progress"));
		Assert.Equal(CameraMove.t.rotation, old.transform.rotation);
		// After M has attacked, its icon background is grey (0.6), while C's keeps the party icon
		// colour.
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f), list[0].bkg.renderer.material.GetColor("_Color1"));
		Assert.Equal(Party.GetIconColor(0, false), list[1].bkg.renderer.material.GetColor("_Color1"));
		old.SendMessage("SetUnit", C);
		Assert.Equal(Party.GetIconColor(0, false), old.renderer.material.GetColor("_Color1"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TeamColoursPaintEachTeamsSoldiers()
	{
		Load();
		EngineHost.RunFor(0.5f);
		foreach (Unit u in new[] { M, E })
		{
			// Each soldier material takes colours 1 and 3 and the texture from its team's flag
			// setup, and the two teams' colours must differ.
			FlagSetup fs = TeamColorManager.GetSetup(u.GetComponent<Team>().team);
			Material m = Men(u)[0].renderer.material;
			Assert.Equal(fs.color1, m.GetColor("_Color1"));
			Assert.Equal(fs.color3, m.GetColor("_Color3"));
			Assert.Same(TeamColorManager.GetTexture(fs.textureNum), m.GetTexture("_MainTex"));
		}
		Assert.NotEqual(Men(M)[0].renderer.material.GetColor("_Color1"), Men(E)[0].renderer.material.GetColor("_Color1"));
		Assert.Contains(woman.renderer.material.GetColor("_Color2"), woman.colors);
		Assert.Equal(eParty.enemy, E.party);
		Assert.Same(Resources.Load("Party/hexEnemy"), E.renderer.sharedMaterial);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void HintInfoAndTooltipShowTheirTexts()
	{
		Load();
		EngineHost.MouseMove(BattleLevel.uiCamera.WorldToScreenPoint(BattleLevel.endTurnButton.transform.position));
		// 0.3 seconds is under the 0.5 second delay; the further 0.4 brings the total to 0.7, past
		// it.
		EngineHost.RunFor(0.3f);
		Assert.False(tips.tooltipObject.activeSelf);
		EngineHost.RunFor(0.4f);
		Assert.Equal("End turn\nKey: Space", tips.tooltipText.text);
		Assert.True(tips.tooltipObject.activeSelf);
		Go(M, 8, 9);
		Until(() => BattleLevel.fight.hexSelect.activeSelf);
		// A single click on the attack hex only previews, showing the attack result in the info
		// text.
		BattleLevel.ClickHex(BattleLevel.Hexes("hexAttack")[0]);
		Assert.True(BattleLevel.infoText.gameObject.activeSelf);
		Assert.StartsWith("Attack result", BattleLevel.infoText.text);
		// Turns 1 to 3; only the third new-turn window carries the hint text and icon.
		for (int t = 1; t < 4; t++)
		{
			BattleLevel.ClickUI(BattleLevel.endTurnButton);
			Assert.True(EngineHost.RunUntil(() => BattleLevel.fight.newTurnWindow.activeSelf));
			Assert.Equal(t == 3, hint.GetComponent<TextMesh>().text.StartsWith("Hint:  "));
			Assert.Equal(t == 3, hint.transform.GetChild(0).renderer.enabled);
			BattleLevel.ClickUI(BattleLevel.startTurnButton);
		}
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SoundsPlayOnWindowsMovesAndAttacksAndVoicesOnSelect()
	{
		// Loads without the start-turn click, so the clip that plays while the new-turn window is
		// open can be checked.
		BattleLevel.Load(Directory.CreateTempSubdirectory("look").FullName, Level);
		AudioSource ms = GameObject.Find("Sound").GetComponent<AudioSource>();
		Assert.True(ms.clip == a && ms.isPlaying);
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
		Assert.True(ms.clip == b && ms.isPlaying);
		BattleLevel.ClickUnit(M);
		// Selecting a unit plays one of its voice sources.
		Assert.Contains(VoiceManager.instance.audioUnit, v => v.isPlaying);
		Go(M, 8, 9);
		AudioSource[] src = SoundManager.instance.GetComponentsInChildren<AudioSource>();
		// A looping source plays during the walk and every source stops after it. The attack then
		// plays a one-shot at one of M's soldiers.
		Assert.True(Until(() => src.Any(x => x.isPlaying && x.loop)));
		Assert.True(Until(() => !src.Any(x => x.isPlaying)));
		Hit();
		Assert.True(Until(() => src.Any(x => x.isPlaying && !x.loop && Men(M).Any(m => m.transform.position == x.transform.position))));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void WeatherAndEffectsRunAndFollowTheSettings()
	{
		Load();
		Assert.True(Until(() => GameObject.Find("Lightning(Clone)")));
		Light li = GameObject.Find("Lightning(Clone)").GetComponent<Light>();
		// Two frames after the lightning appears, its light is on at intensity 2 and its sound
		// plays. After another 1.5 seconds the light is off.
		EngineHost.Step(2);
		Assert.True(li.enabled && li.intensity == 2);
		Assert.True(li.GetComponent<AudioSource>().isPlaying);
		Vector2 off = water.renderer.material.GetTextureOffset("_MainTex");
		float ry = rot.transform.eulerAngles.y;
		EngineHost.RunFor(1.5f);
		Assert.False(li.enabled);
		Assert.NotEqual(off, water.renderer.material.GetTextureOffset("_MainTex"));
		Assert.NotEqual(ry, rot.transform.eulerAngles.y);
		// The boat's height follows sin(5 t) to three decimals, and the rain follows the camera.
		Assert.Equal(Mathf.Sin(Time.time * 5), sin.transform.position.y, 3);
		Assert.Equal(CameraMove.tp.position, rain.transform.position);
		Assert.True(Shader.GetGlobalFloat("_RainY") > 0 && Shader.GetGlobalFloat("_SnowY") > 0);
		Assert.Equal(Color.red, Shader.GetGlobalColor("_ColorFog"));
		Assert.Equal(300, reed.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
		Assert.False(hide.enabled);
		Renderer[] r = { rain.renderer, snow.renderer, reed.renderer };
		Assert.All(r, x => Assert.True(x.enabled));
		// Switching off the rain, snow, grass and terrain texture settings hides the three weather
		// renderers and gives the terrain its low material.
		foreach (eCheck c in new[] { eCheck.useRain, eCheck.snow, eCheck.Grass, eCheck.terrainTexture }) MUI_data.Set((int)c, false);
		EngineHost.RunFor(1.5f);
		Assert.All(r, x => Assert.False(x.enabled));
		Assert.Equal("LOW_Teren_green", GameObject.Find("Terrain").renderer.sharedMaterial.name);
		Go(M, 8, 9);
		Hit();
		// Dragon fire plays during M's attack, and every instance is gone afterwards.
		Assert.True(Until(() => All<DragonFire>().Any(d => d.particleSystem.isPlaying)));
		Assert.True(Until(() => All<DragonFire>().Length == 0));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ALiftCarriesAUnitUpToTheTerrace()
	{
		Load();
		// low starts above any platform height and keeps the lowest height seen. The wait
		// therefore ends only after the platform has gone below 1 and then risen above 5.
		float low = 9;
		Go(C, 17, 15);
		Assert.True(Until(() => (low = Mathf.Min(low, lift.platform.position.y)) < 1 && lift.platform.position.y > 5));
		// C ends on the terrace hex at height 6, while its soldiers stand idle at 5.
		Assert.Equal(Cube(17, 15), C.GetPos());
		Assert.Equal(6, C.transform.position.y, 3);
		Assert.True(Until(() => Men(C).All(m => m.state == BodyState.idle && m.transform.position.y == 5)));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MapElementsMarkTheirHexesAndSnapToTheGrid()
	{
		Load();
		// The wall marks its own hex and the neighbour at (5, 10); armour is read from its own
		// hex.
		Assert.Equal(eMapObject.wall, Map.Get(Cube(6, 10)));
		Assert.Equal(eMapObject.wall, Map.Get(Cube(5, 10)));
		Assert.Equal(40, Map.GetArmor(Cube(6, 10)));
		Assert.Equal(eMapObject.lift, Map.Get(Cube(16, 15)));
		Transform h = house.transform;
		Assert.Equal(90, h.eulerAngles.y, 3);
		Assert.Equal(eMapObject.house, Map.Get(Map.World2Cube(h.position + h.forward * 2.5f)));
		Assert.Equal(eMapObject.house, Map.Get(Map.World2Cube(h.position - h.forward * 2.5f)));
		Assert.True((W(20, 20) + Vector3.up * 3 - tower.transform.position).magnitude < 0.01f);
		GameObject r = GameObject.Find("Rock");
		Assert.Equal(new Vector3(10, 2, 20), r.transform.position);
		Assert.Equal(60, tower.transform.eulerAngles.y, 3);
		// After snapping, no script is left on the house, the tower or the rock.
		Assert.Empty(new[] { house, tower, r }.SelectMany(g => g.GetComponents<MonoBehaviour>()));
		Assert.Empty(EngineHost.errors);
	}
}
