/*
 * Lists the custom keyboard shortcuts as cloned text rows and lets the player rebind one by
 * double-clicking its row and pressing a key. Clicks on a row arrive through OnClickShortcut; once
 * a row is selected, Update polls for a key, stores it through KeyboardShortcuts and redraws every
 * row. The back shortcut is blocked while a row is selected. Closing the window saves the changes
 * and clears the static flag that decides which close button appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Window_KeyboardCustomization : MonoBehaviour
{
	public TextMesh firstLine;
	public TextMesh nextLine;
	public GameObject buttonCloseToSettings;
	public GameObject buttonCloseToIngame;

	protected List< TextMesh > shortcutLines = new List< TextMesh >();
	
	protected int selectedIndex = -1;
	// -1 == ни одна не выбрана на редактирование
	
	public static void OnOpeningFromShortcut()		// openingFromShortcut, is used to determine where to return on close: ingame or settingsWnd
	{
		openingFromShortcut = true;
	}
	
	[System.NonSerialized]
	protected static bool openingFromShortcut = false;
	
	// Эмуляция двойного клика, не работало норм, т.к. клик вызывался сразу, а не после отпускания
	protected int firstClickIndex = -1;
	protected float firstClickTime = 0;
	
	void Start()
	{
		for(int i=0 ; i<KeyboardShortcuts.GetCustomShortcutKeys().Length ; i++)
		{
			Vector3 pos = firstLine.transform.position;
			// Rows are spaced by the y gap between the two templates: with firstLine at y 2 and
			// nextLine at 1.5, row 3 sits at 0.5.
			pos.y += (nextLine.transform.position.y - firstLine.transform.position.y) * i;
			TextMesh instTextMesh = (TextMesh) ((GameObject) Instantiate(firstLine.gameObject, pos, firstLine.transform.rotation)).GetComponent(typeof(TextMesh));
			instTextMesh.transform.parent = firstLine.transform.parent;
			// Each clone receives its row index through the MUI_SetParam message; the templates
			// are hidden once all rows exist.
			instTextMesh.gameObject.SendMessage("MUI_SetParam", i);
			shortcutLines.Add(instTextMesh);
			UpdateLineText(shortcutLines.Count - 1);
		}
		
		firstLine.gameObject.SetActive(false);
		nextLine.gameObject.SetActive(false);
	}
	
	
	public void OnEnable()
	{
		if (openingFromShortcut)
		{
			buttonCloseToSettings.SetActive(false);
			buttonCloseToIngame.SetActive(true);
		}
		else
		{
			buttonCloseToSettings.SetActive(true);
			buttonCloseToIngame.SetActive(false);
		}
	}
	
	// OnDisable used to update shortcuts after changing them in their edit-window
	void OnDisable()
	{
		openingFromShortcut = false;
		KeyboardShortcuts.UpdateBackShortcut();
		KeyboardShortcuts.SaveCustomChanges();
	}
	
	void Update()
	{
		// A selected row waits until a key other than the left mouse button goes down; that key
		// becomes the shortcut's new binding.
		if (selectedIndex >= 0)
		{
			KeyCode kc = GetPressedKeyCode();
			
			if (kc != KeyCode.None)
			{
				KeyboardShortcuts.SetCustomShortcutKey(KeyboardShortcuts.GetCustomShortcutKeys()[selectedIndex].shortcut, kc);
				selectedIndex = -1;	// -1 == ни одна не выбрана на редактирование
				KeyboardShortcuts.UpdateBackShortcut();
				UpdateAllLines();
			}
		}
	}	// The end of Update()
	
	public virtual void UpdateLineText (int idx)
	{
		string shortcutKey = "tKbdShortcut_" + Enum.GetName(typeof(KbdShortcut), KeyboardShortcuts.GetCustomShortcutKeys()[idx].shortcut );
		
		// вывод в кастом высвечивает текст "press new key"
		if (idx == selectedIndex)
			shortcutLines[idx].text = Trl.Get("tKeyboardEditingKey") + "  -  " + Trl.Get(shortcutKey); 
		else
			shortcutLines[idx].text = KeyboardShortcuts.GetKeyName(KeyboardShortcuts.GetCustomShortcutKeys()[idx].shortcut) + "  -  "  + Trl.Get(shortcutKey);
	}
	
	public virtual void UpdateAllLines()
	{
		for (int i = 0; i < shortcutLines.Count; i++)
			UpdateLineText(i);
	}
	
	public virtual void OnClickReset()
	{
		KeyboardShortcuts.ResetCustomShortcuts();
		UpdateAllLines();
	}
	
	public virtual void OnClickShortcut( int idx )
	{
		if( idx < 0 || idx >= shortcutLines.Count )
			return;
		
		// отменяем выбор, если уже получали выбор на изменение
		if (selectedIndex >= 0)
		{
			int prevSelectedIdx = selectedIndex;
			selectedIndex = -1;	// -1 == ни одна не выбрана на редактирование
			KeyboardShortcuts.UpdateBackShortcut();
			UpdateLineText(prevSelectedIdx);
		}
		else
			if (firstClickIndex == idx && Time.time - firstClickTime <= 0.5f)
			{
				if (Time.time - firstClickTime < 0.5f)
				{
					selectedIndex = firstClickIndex;
					KeyboardShortcuts.BlockBackShortcut();
					UpdateLineText(selectedIndex);
				}
				firstClickIndex = -1;
				firstClickTime = 0;
			}
			else
			{
				firstClickIndex = idx;
				firstClickTime = Time.time;
			}
	}
	
	protected virtual KeyCode GetPressedKeyCode()
	{
		if (Input.anyKeyDown)
		{
			KeyCode kc;
			foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
			{
				kc = code;
				// Skipping Mouse0 keeps the selecting click from being bound; otherwise the first
				// KeyCode in enum order that went down this frame is returned.
				if (kc == KeyCode.Mouse0)
					continue;
				if (Input.GetKeyDown(kc))
					return kc;
			}
			return KeyCode.None;
		}
		else
			return KeyCode.None;
	}
}
