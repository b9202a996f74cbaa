// Test helper: the menu, base, map and mission levels' objects, built from the game's classes.
using System;
using UnityEngine;

public static class MenuLevels
{
	/// <summary>
	/// Build sets these on every level load. Fields for pieces that a level lacks keep the previous
	/// level's values.
	/// </summary>
	public static Camera ui;
	public static GameObject play, back, daily, popup, video, house, houseLayer, lockCam, menuCam;
	public static TextMesh msg;
	public static Action extra;

	/// <summary>
	/// Each listed level and every mission scene share Build, which branches on the loaded level
	/// name.
	/// </summary>
	public static void Register()
	{
		foreach (string n in new[] { LoadingLevel.levelMainMenu, LoadingLevel.levelBase, LoadingLevel.levelHumanMap, LoadingLevel.levelTutorial, "DailyReward" })
			EngineHost.RegisterLevel(n, Build);
		foreach (MissionManager.MissionData m in MissionManager.data) EngineHost.RegisterLevel(m.scene_name, Build);
	}

	/// <summary>
	/// A null parent puts the button under the UI camera's parent.
	/// </summary>
	static GameObject Btn(string name, GameObject parent, float x, float y, GameObject target = null, string message = null)
	{
		return BattleLevel.Button(name, parent ?? ui.transform.parent.gameObject, new Vector3(x, y, 0), target, message);
	}

	static void Build()
	{
		string level = Application.loadedLevelName;
		GameObject cam = BattleLevel.Obj("Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographicSize = 10;
		GameObject u = BattleLevel.UI();
		ui = BattleLevel.uiCamera;
		BattleLevel.Visible("Fade", u).AddComponent<MUI_Fade>();
		BattleLevel.Obj("LoadPlayer").AddComponent<LoadPlayerPrefab>();
		MessageBox mb = BattleLevel.Obj("MessageBox", u).AddComponent<MessageBox>();
		msg = mb.text = BattleLevel.Text("Text", mb.gameObject, Vector3.zero);
		// The main menu and the base get their own banner locations. Every other level, including
		// the map, tutorial and daily reward, uses the mission one.
		BattleLevel.Obj("Banner").AddComponent<AdsShowBanner>().location = level == LoadingLevel.levelMainMenu ? eShowBannerLocation.mainMenu
			: level == LoadingLevel.levelBase ? eShowBannerLocation.@base : eShowBannerLocation.mission;
		if (level == LoadingLevel.levelMainMenu)
		{
			menuCam = cam;
			cam.AddComponent<MainMenuCamera>();
			play = Btn("Play", null, 0, -6);
			play.AddComponent<MUI_click_LoadScene_Fade>();
			play.AddComponent<SetupExitScene>();
			daily = Btn("Daily", null, 6, -6);
			DailyReward d = daily.AddComponent<DailyReward>();
			d.rewardInfoText = BattleLevel.Text("Info", daily, Vector3.zero);
			daily.AddComponent<MUI_click_SendMessage>().target = daily;
			daily.GetComponent<MUI_click_SendMessage>().message = "OnClickDailyReward";
			popup = BattleLevel.Obj("PopUpCloud", u);
			popup.AddComponent<PopUpCloud>();
			// The popup's Close button sends Close to the popup itself.
			Btn("Close", popup, -6, 6, popup, "Close");
			BattleLevel.Obj("AutoRotation").AddComponent<MUI_AutoRotation>();
		}
		if (level == LoadingLevel.levelHumanMap)
		{
			back = Btn("Back", null, -6, -6);
			back.AddComponent<MUI_click_LoadScene_Fade>();
			back.AddComponent<SetupExitScene>().fromMap = true;
		}
		if (level == LoadingLevel.levelBase)
		{
			cam.AddComponent<CameraMove>();
			video = Btn("Video", null, 6, 6);
			AdsRewardVideoButton v = video.AddComponent<AdsRewardVideoButton>();
			BattleLevel.Text("Label", video, Vector3.zero);
			// Each shop the video button pays from sells one scroll kind and starts inactive.
			v.shopScrolls = Shop(eUpgrade.human_MagesGuild, eScroll.fireRain);
			v.shopPotions = Shop(eUpgrade.human_AlchemyGuild, eScroll.healing_50);
			house = BattleLevel.Visible("House", null, null, "house");
			house.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
			houseLayer = BattleLevel.Obj("BaseUI", u);
			houseLayer.AddComponent<AddRemoveLayer>();
			lockCam = BattleLevel.Obj("Window", u);
			lockCam.AddComponent<LockCameraMove>();
			lockCam.SetActive(false);
		}
		// extra runs last, on every level load, after the common objects exist, so a test can add
		// to any level.
		if (extra != null) extra();
	}

	// a guild's shop window, closed
	static ShopBuilding Shop(eUpgrade guild, eScroll s)
	{
		GameObject go = BattleLevel.Obj("Shop" + guild);
		go.SetActive(false);
		ShopBuilding shop = go.AddComponent<ShopBuilding>();
		shop.upgrade = guild;
		shop.scrolls1 = new[] { s };
		return shop;
	}

	/// <summary>
	/// Clicks the button's world position through the UI camera.
	/// </summary>
	public static void Click(GameObject button)
	{
		EngineHost.ClickWorld(button.transform.position, ui);
	}

	public static void Load(string level)
	{
		EngineHost.LoadLevel(level);
		// One step after loading gives the new level's objects a frame before the caller reads
		// them.
		EngineHost.Step();
	}
}
