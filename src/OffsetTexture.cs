/*
 * Scrolls the main texture's horizontal offset one frame-width step at a time, forever, from a
 * coroutine started in Start, so a horizontal frame strip plays as an animation.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class OffsetTexture : MonoBehaviour
{
	public float step = 0.25F; // (0..1) - frame size. TILING must be 1!
	public float time = 0.05F;

	public virtual void Start ()
	{
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.0125F, 0));
		StartCoroutine(Work());
	}
	
	
	public virtual IEnumerator Work ()
	{
		// Random.Range with ints excludes the upper bound, so the start frame is 0 to 3 steps; the
		// interval also gets ±10% jitter.
		float offset = UnityEngine.Random.Range(0, 4) * step;
		time = time * UnityEngine.Random.Range(0.9F, 1.1F);
		while (true) {
			offset += step;
			// Wraps only above 1, so with step 0.25 the offset goes 0.75 → 1.0 → 0.25.
			if (offset > 1) --offset;
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
			yield return new WaitForSeconds(time);
		}
	}
}
