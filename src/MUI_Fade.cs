/*
 * Fades an overlay. Each frame alpha moves toward a target at a rate set by the fade time, and the
 * renderer hides at alpha 0.
 */
using UnityEngine;

[System.Serializable]
public class MUI_Fade : MonoBehaviour
{
	[System.NonSerialized]
	public static float alpha;

	[System.NonSerialized]
	static MUI_Fade inst;
	[System.NonSerialized]
	static float target;
	[System.NonSerialized]
	static float speed = 1;

	public void Awake()
	{
		inst = this;
		target = 0;
		Apply();
	}

	public static void In(float time)
	{
		// Fading in starts fully covered.
		alpha = 1;
		Fade(0, time);
	}

	public static void Out(float time)
	{
		Fade(1, time);
	}

	static void Fade(float to, float time)
	{
		target = to;
		// A time of 0.5 gives 2 per second. A time of 0 or less gives 1000, which is nearly
		// instant.
		speed = time > 0 ? 1 / time : 1000;
		if (inst) inst.Apply();
	}

	public void Update()
	{
		alpha = Mathf.MoveTowards(alpha, target, speed * Time.deltaTime);
		Apply();
	}

	void Apply()
	{
		if (!renderer) return;
		renderer.enabled = alpha > 0;
		Color c = renderer.material.color;
		c.a = alpha;
		renderer.material.color = c;
	}
}
