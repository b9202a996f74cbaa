/*
 * On enable, removes itself during the tutorial. On turns where turn mod 4 is 3, it shows a random
 * translated hint from tHint_0 to tHint_20 and turns on its child renderers. Otherwise it clears
 * the text and hides the children.
 */
using System;
using UnityEngine;

[Serializable]
public class Hint : MonoBehaviour
{
	public virtual void OnEnable()
	{
		if (Tutorial.tutorial) UnityEngine.Object.Destroy(gameObject);
		else if (Mission.turn % 4 == 3) {
			((TextMesh)this.GetComponent(typeof(TextMesh))).text = Trl.Get("tHint") + ":  " + Trl.Get("tHint_" + UnityEngine.Random.Range(0, 21));
			this.gameObject.SendMessage("BreakNow");
			foreach (Transform ch in this.transform) {
				ch.renderer.enabled = true;
			}
		} else {
			((TextMesh)this.GetComponent(typeof(TextMesh))).text = string.Empty;
			foreach (Transform ch in this.transform) {
				ch.renderer.enabled = false;
			}
		}
	}

	public virtual void Main()
	{
	}
}
