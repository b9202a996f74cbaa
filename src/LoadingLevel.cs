using UnityEngine;

[System.Serializable]
public class LoadingLevel : MonoBehaviour
{
	public const string levelMainMenu = "MainMenu";
	public const string levelBase = "Base";
	public const string levelHumanMap = "HumanMap";
	public const string levelTutorial = "Tutorial";

	// levels load at once here: no asynchronous loading
	public static void LoadLevel(string name, bool async)
	{
		Application.LoadLevel(name);
	}
}
