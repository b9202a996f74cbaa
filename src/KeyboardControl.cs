/*
 * Turns keyboard shortcuts into UI button clicks and scene loads. Start decides from the loaded
 * level name whether this is the base scene. While the in-game UI is visible and no load is
 * pending, Update checks the shortcuts in a fixed else-if order, so at most one fires per frame.
 * Most shortcuts send "Click" to their button only if it exists and is active, so a hidden button
 * blocks its shortcut. The two map shortcuts instead run LoadSceneFade, which sets busy until the
 * load is requested.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KeyboardControl : MonoBehaviour
{
	public MUI_click_LoadScene_Fade base_loadMissionsMapScript;
	public MUI_click_LoadScene_Fade base_loadSkirmishMapScript;
	public DisableIfArmySmaller base_skirmishCondition;
	public GameObject base_alchemistsGuildBuilding;
	public GameObject base_magesGuildBuilding;
	
	public GameObject mission_buttonSwitchScrollsOn;
	public GameObject mission_buttonSwitchScrollsOff;
	public GameObject mission_buttonEndTurn;
	public GameObject mission_buttonUndoMove;
	public GameObject mission_buttonCompass;
	
	protected bool inBase = false;
	/// <summary>
	/// Set while LoadSceneFade runs, so Update ignores keys and a second load cannot start.
	/// </summary>
	protected bool busy;
	
	public virtual void Start()
	{
		// Case-insensitive comparison against the base level name.
		if (string.Equals(Application.loadedLevelName, LoadingLevel.levelBase, System.StringComparison.OrdinalIgnoreCase))
		{
			inBase = true;
		} else {
			inBase = false;
		}
	}
	
	public virtual void Update()
	{
		if (busy) return;
		if (!UI_Ingame.IsVisible()) return;
		
		// base ui
		if (inBase)
		{
			if (KeyboardShortcuts.GetKeyDown(KbdShortcut.MissionsMap))
			{
				StartCoroutine(LoadSceneFade(base_loadMissionsMapScript));
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.SkirmishMap))
			{
				// Skirmish loads only when the condition component exists and reports not
				// disabled.
				if (base_skirmishCondition && !base_skirmishCondition.IsDisabled())
					StartCoroutine(LoadSceneFade(base_loadSkirmishMapScript));
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.AlchemistsGuild))
			{
				if (base_alchemistsGuildBuilding && base_alchemistsGuildBuilding.activeInHierarchy)
					base_alchemistsGuildBuilding.SendMessage("Click");
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.MagesGuild))
			{
				if (base_magesGuildBuilding && base_magesGuildBuilding.activeInHierarchy)
					base_magesGuildBuilding.SendMessage("Click");
			}
		} else { // ingame ui
			if (KeyboardShortcuts.GetKeyDown(KbdShortcut.ScrollsAndPotions))
			{
				// Whichever of the two toggle buttons is active gets the click, with Off checked
				// first.
				if (mission_buttonSwitchScrollsOff && mission_buttonSwitchScrollsOff.activeInHierarchy)
					mission_buttonSwitchScrollsOff.SendMessage("Click");
				else if (mission_buttonSwitchScrollsOn && mission_buttonSwitchScrollsOn.activeInHierarchy)
					mission_buttonSwitchScrollsOn.SendMessage("Click");
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.EndTurn))
			{
				if (mission_buttonEndTurn && mission_buttonEndTurn.activeInHierarchy)
					mission_buttonEndTurn.SendMessage("Click");
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.UndoMove))
			{
				if (mission_buttonUndoMove && mission_buttonUndoMove.activeInHierarchy)
					mission_buttonUndoMove.SendMessage("Click");
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.RestartTurn))
			{
				// Restart sends LoadGame to this object, except in tutorial missions.
				if (!SaveLoadManager.IsCurrentMissionTutorial())
					gameObject.SendMessage("LoadGame");
			} else if (KeyboardShortcuts.GetKeyDown(KbdShortcut.RotateCompass))
			{
				if (mission_buttonCompass && mission_buttonCompass.activeInHierarchy)
					mission_buttonCompass.SendMessage("Click");
			}
		}
	}
	
	public virtual IEnumerator LoadSceneFade(MUI_click_LoadScene_Fade script)
	{
		if (!script) yield break;
		busy = true;
		
		if (script.fadeTime > 0)
		{
			MUI_Fade.Out(script.fadeTime);
			// Loading starts 0.05 s before the fade ends, e.g. after 0.45 s for a 0.5 s fade; with
			// fadeTime 0 there is no fade and no wait.
			yield return new WaitForSeconds(script.fadeTime-0.05f);
		}
		
		if (script.showFullScreenAd) AdsManager.ShowFullScreen();
		
		LoadingLevel.LoadLevel(script.sceneName, false);
		// busy is cleared once LoadLevel has been called.
		busy = false;
	}
}
