using UnityEngine;

// A box with a text that stays until the player closes it, as a Dialogue does.
[System.Serializable]
public class MessageBox : Dialogue
{
	[System.NonSerialized]
	private static MessageBox inst;

	public override void Awake()
	{
		inst = this;
		Init();
	}

	public static new void Show(string t)
	{
		if (inst) inst.Open(t);
	}
}
