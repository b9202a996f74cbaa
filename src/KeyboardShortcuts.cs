/*
 * Holds key bindings for named shortcuts. There is a fixed default table plus a working copy of
 * its customizable entries, which players can rebind and which is stored as JSON in PlayerPrefs.
 * Init runs once, lazily, from the lookups: it copies the customizable defaults, overlays saved
 * codes and pushes the Back key to MUI_Input. Lookups search the custom list first and then the
 * defaults, so non-customizable shortcuts resolve to their default key. Rebinding marks a change,
 * and SaveCustomChanges writes only when one is pending.
 */
using UnityEngine;

[System.Serializable]
public class KbdShortcutCode
{
	public KbdShortcut shortcut;
	public KeyCode key;
	/// <summary>
	/// Only entries with this flag are copied into the rebindable list.
	/// </summary>
	public bool customizable;
	
	public KbdShortcutCode(KbdShortcut _shortcut, KeyCode _key, bool _customizable)
	{
		shortcut = _shortcut;
		key = _key;
		customizable = _customizable;
	}
}

[System.Serializable]
public class KeyboardShortcuts : MonoBehaviour 
{
	/// <summary>
	/// Default bindings; their order also sets the order of the custom list, and ten entries are
	/// customizable.
	/// </summary>
	[System.NonSerialized]
	protected static KbdShortcutCode[] defaultShortcutKeys = new KbdShortcutCode[] {
		// general
		new KbdShortcutCode(KbdShortcut.Back, KeyCode.Escape, true),
		// base
		new KbdShortcutCode(KbdShortcut.MissionsMap, KeyCode.M, true),
		new KbdShortcutCode(KbdShortcut.SkirmishMap, KeyCode.S, true),
		new KbdShortcutCode(KbdShortcut.AlchemistsGuild, KeyCode.A, true),
		new KbdShortcutCode(KbdShortcut.MagesGuild, KeyCode.Q, true),
		//missions
		new KbdShortcutCode(KbdShortcut.ScrollsAndPotions, KeyCode.P, true),
		new KbdShortcutCode(KbdShortcut.EndTurn, KeyCode.Space, true),
		new KbdShortcutCode(KbdShortcut.UndoMove, KeyCode.Backspace, true),
		new KbdShortcutCode(KbdShortcut.RestartTurn, KeyCode.R, true),
		new KbdShortcutCode(KbdShortcut.RotateCompass, KeyCode.C, true),
		// free camera
		new KbdShortcutCode(KbdShortcut.FreeCameraLeft, KeyCode.LeftArrow, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraRight, KeyCode.RightArrow, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraForward, KeyCode.UpArrow, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraBackward, KeyCode.DownArrow, false),
		
		new KbdShortcutCode(KbdShortcut.FreeCameraUp, KeyCode.KeypadPlus, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraDown, KeyCode.KeypadMinus, false),
		
		new KbdShortcutCode(KbdShortcut.FreeCameraFastSwitch, KeyCode.LeftControl, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraFastHold, KeyCode.RightControl, false),
		
		new KbdShortcutCode(KbdShortcut.FreeCameraLookUp, KeyCode.PageUp, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraLookDown, KeyCode.PageDown, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraLookLeft, KeyCode.KeypadDivide, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraLookRight, KeyCode.KeypadMultiply, false),
		
		new KbdShortcutCode(KbdShortcut.FreeCameraSpeedMulLower, KeyCode.Keypad0, false),
		new KbdShortcutCode(KbdShortcut.FreeCameraSpeedMulHigher, KeyCode.Keypad1, false),
		
		// testing
		new KbdShortcutCode(KbdShortcut.Testing_FreeCamera, KeyCode.F10, false),
		new KbdShortcutCode(KbdShortcut.Testing_ReloadTrl, KeyCode.O, false),
		new KbdShortcutCode(KbdShortcut.Testing_NextResolution, KeyCode.F5, false),
		new KbdShortcutCode(KbdShortcut.Testing_TakeScreenshot, KeyCode.F6, false),
		new KbdShortcutCode(KbdShortcut.Testing_ShowHideUI, KeyCode.F7, false),
		new KbdShortcutCode(KbdShortcut.Testing_ShowHideUnitIcons, KeyCode.F11, false),
		new KbdShortcutCode(KbdShortcut.Testing_TakeScreenshotAllRes, KeyCode.F9, false),
		new KbdShortcutCode(KbdShortcut.Testing_MobileScaling, KeyCode.F8, false)
	};
	
	/// <summary>
	/// Customizable entries only, in default-table order; null until Init.
	/// </summary>
	[System.NonSerialized]
	protected static KbdShortcutCode[] customShortcutKeys;
	
	/// <summary>
	/// Set by rebinding or reset; SaveCustomChanges clears it when it saves.
	/// </summary>
	[System.NonSerialized]
	protected static bool changedCustom;
	
	/// <summary>
	/// Linear search through both tables.
	/// </summary>
	public static KeyCode GetKeyCode(KbdShortcut shortcut)
	{
		Init();
		
		int i;
		for (i = 0; i < customShortcutKeys.Length; i++)
			if (customShortcutKeys[i].shortcut == shortcut)
				return customShortcutKeys[i].key;
		
		for (i = 0; i < defaultShortcutKeys.Length; i++)
			if (defaultShortcutKeys[i].shortcut == shortcut)
				return defaultShortcutKeys[i].key;
		
		// An unknown shortcut yields KeyCode.None, so GetKeyDown and GetKey then report no press.
		Debug.LogError("KeyboardShortcuts.GetKey - unknown shortcut " + shortcut);
		return KeyCode.None;
	}
	
	/// <summary>
	/// Uses a translated name from "tKeyName_" plus the enum name when one exists; otherwise it
	/// uses the raw name, with the Alpha prefix removed so Alpha5 shows as "5".
	/// </summary>
	public static string GetKeyName(KbdShortcut shortcut)
	{
		if (shortcut == KbdShortcut.None) return string.Empty;
		
		KeyCode keyCode = GetKeyCode(shortcut);
		string keyName = System.Enum.GetName(typeof(KeyCode), keyCode);
		
		if (Trl.Has("tKeyName_"+keyName))
		{
			return Trl.Get("tKeyName_"+keyName);
		} else {
			if (keyName.StartsWith("Alpha")) keyName = keyName.Substring(5);
			return keyName;
		}
	}
	
	public static bool GetKeyDown(KbdShortcut shortcut)
	{
		return Input.GetKeyDown(GetKeyCode(shortcut));
	}
	
	public static bool GetKey(KbdShortcut shortcut)
	{
		return Input.GetKey(GetKeyCode(shortcut));
	}
	
	
	[System.NonSerialized]
	protected static bool initialized;
	
	public static void Init()
	{
		// The flag is set before the calls because CopyCustomShortcutsFromDefault and GetKeyCode
		// call Init themselves; setting it later would recurse without end.
		if (initialized) return;
		initialized = true;
		
		CopyCustomShortcutsFromDefault();
		LoadCustomShortcuts();
		UpdateBackShortcut();
	}
	
	
	/// <summary>
	/// Returns the working array itself, not a copy.
	/// </summary>
	public static KbdShortcutCode[] GetCustomShortcutKeys()
	{
		Init();
		return customShortcutKeys;
	}
	
	/// <summary>
	/// Discards loaded or edited bindings and marks them changed, so the next SaveCustomChanges
	/// stores the defaults.
	/// </summary>
	public static void ResetCustomShortcuts()
	{
		CopyCustomShortcutsFromDefault();
		UpdateBackShortcut();
		
		changedCustom = true;
	}
	
	public static void CopyCustomShortcutsFromDefault()
	{
		Init();
		
		int i, k;
		int n = 0;
		for (i = 0; i < defaultShortcutKeys.Length; i++)
			if (defaultShortcutKeys[i].customizable) 
				n++;
		
		customShortcutKeys = new KbdShortcutCode[n];
		
		k = 0;
		for (i = 0; i < defaultShortcutKeys.Length; i++)
			if (defaultShortcutKeys[i].customizable)
			{
				// New objects, so rebinding never alters the default table.
				customShortcutKeys[k] = new KbdShortcutCode(defaultShortcutKeys[i].shortcut, defaultShortcutKeys[i].key, defaultShortcutKeys[i].customizable);
				k++;
			}
	}
	
	/// <summary>
	/// UpdateBackShortcut restores the bound Back key.
	/// </summary>
	public static void BlockBackShortcut()
	{
		MUI_Input.backKeyCode = KeyCode.None;
	}
	
	public static void UpdateBackShortcut()
	{
		MUI_Input.backKeyCode = GetKeyCode(KbdShortcut.Back);
	}
	
	/// <summary>
	/// Keeps each key bound to at most one shortcut.
	/// </summary>
	public static void SetCustomShortcutKey(KbdShortcut shortcut, KeyCode key)
	{
		Init();
		
		int i;
		// e.g. binding EndTurn to M first sets MissionsMap to None.
		for (i = 0; i < customShortcutKeys.Length; i++)
			if (customShortcutKeys[i].key == key)
				customShortcutKeys[i].key = KeyCode.None;
		
		for (i = 0; i < customShortcutKeys.Length; i++)
			if (customShortcutKeys[i].shortcut == shortcut)
				customShortcutKeys[i].key = key;
		
		// Refreshed in case Back was rebound or unbound.
		UpdateBackShortcut();
		changedCustom = true;
	}
	
	public static void SaveCustomChanges()
	{
		if (changedCustom)
		{
			changedCustom = false;
			SaveCustomShortcuts();
		}
	}
	
	[System.NonSerialized]
	public static string shortcutsSaveName = "shortcuts";
	
	/// <summary>
	/// Stores each custom entry under its shortcut name with its KeyCode as an integer, inside a
	/// "shortcuts" field.
	/// </summary>
	public static void SaveCustomShortcuts()
	{
		Init();
		
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		
		JSONObject field = new JSONObject(JSONObject.Type.ARRAY);
		int k;
		for (int i = 0; i < customShortcutKeys.Length; i++) {
			k = (int)customShortcutKeys[i].key;
			field.AddField(customShortcutKeys[i].shortcut.ToString(), k);
		}
		
		json.AddField("shortcuts", field);
		
		string str = json.Print();
		PlayerPrefs.SetString(shortcutsSaveName, str);
		PlayerPrefs.Save();
	}
	
	public static void LoadCustomShortcuts()
	{
		string str = null;
		
		str = PlayerPrefs.GetString(shortcutsSaveName);
		
		// With nothing saved, PlayerPrefs returns an empty string and the copied defaults stay.
		if (str.Length == 0) return;
		
		JSONObject json = new JSONObject(str);
		JSONObject field = json.GetField("shortcuts");
		
		if (field)
		{
			// Only shortcuts in the current custom list are read; saved names not in it are
			// ignored, and entries absent from the save keep their defaults.
			for (int i = 0; i < customShortcutKeys.Length; i++)
			{
				int code = 0;
				if (field.GetField(ref code, customShortcutKeys[i].shortcut.ToString()))
				{
					customShortcutKeys[i].key = (KeyCode)code;
				}
			}
		}
	}
}
