using UnityEngine;

// A dialogue window with a text key; it stays open until the player closes it (a button sends "Click" or "Close", or the back key).
[System.Serializable]
public class Dialogue : MonoBehaviour
{
	public GameObject window;
	public TextMesh text;

	[System.NonSerialized]
	private static Dialogue inst;

	public virtual void Awake()
	{
		inst = this;
		Init();
	}

	protected void Init()
	{
		if (!window) window = gameObject;
		if (!text) text = (TextMesh)GetComponentInChildren(typeof(TextMesh));
		window.SetActive(false);
	}

	public static void Show(string key)
	{
		if (inst) inst.Open(key);
	}

	protected void Open(string key)
	{
		text.text = Trl.Get(key);
		window.SetActive(true);
	}

	public static bool IsOpen()
	{
		return inst && inst.window.activeSelf;
	}

	public virtual void Click()
	{
		Close();
	}

	public virtual void Close()
	{
		window.SetActive(false);
	}

	public virtual void Update()
	{
		if (window.activeSelf && Input.GetKeyDown(MUI_Input.backKeyCode)) Close();
	}
}
