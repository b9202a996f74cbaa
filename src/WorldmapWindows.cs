/*
 * Keeps the worldmap's window list. A text window opens alone, using slot 0 for questions and slot
 * 1 otherwise, while an eWindow opens its own slot without hiding the others.
 */
using UnityEngine;

[System.Serializable]
public class WorldmapWindows : MonoBehaviour
{
	[System.NonSerialized]
	public static WorldmapWindows instance;
	
	public GameObject[] windows;
	
	public static void Show(string text, bool question)
	{
		int n;
		if (question) n = 0;
		else n = 1;
		
		foreach (GameObject w in instance.windows) if (w) w.SetActive(false);
		instance.windows[n].SetActive(true);
		instance.windows[n].SendMessage("Init", text);
	}
	
	public static void Show(eWindow w)
	{
		if ((int)w >= 0 && (int)w < instance.windows.Length && instance.windows[(int)w]) instance.windows[(int)w].SetActive(true);
	}
	
	public void Awake()
	{
		instance = this;
	}
	
	public void Update()
	{
	}
}
