/*
 * Shows an upgrade's translated name and progress bars as a label that copies the camera's
 * rotation every frame. Once per second, Update fetches the upgrade's UParam; when it exists,
 * Print refreshes the text, the progress shader values and the background size.
 */
using UnityEngine;

[System.Serializable]
public class HouseIcon_Floating : MonoBehaviour
{
	public eUpgrade upgrade;
	private float time;
	
	public Transform bkg;
	public TextMesh text;
	public Renderer progressL;
	public Renderer progressU;
	
	private UParam uPar = null;
	
	private Color color;
	
	public virtual void Awake()
	{
		// The first refresh waits one second after Awake.
		time = Time.time+1;
	}
	
	public virtual void Update()
	{		
		if (time < Time.time)
		{
			time = Time.time+1;
			
			// The lookup is retried each second until it returns a value; nothing is printed
			// before then.
			if (!uPar)
				uPar = Upgrades.GetParam((int)upgrade);
			if (!uPar) return;
			
			Print();
		}
		
		transform.rotation = CameraMove.t.rotation;
	}
	
	public virtual void Print()
	{
		// Rotation is reset so the renderer bounds measured in UpdateBkg are unrotated sizes;
		// Update reapplies the camera rotation in the same frame.
		transform.rotation = Quaternion.identity;
		
		int i = (int)upgrade;
		
		if (uPar.unit) text.text = Trl.Get("tUpgrade_"+i+"_H");
		else text.text = Trl.Get("tUpgrade_"+i);
		
		// 1f forces float division, e.g. value 3 of max 5 gives 0.6.
		progressL.material.SetFloat("_progress", 1f*uPar.GetVal()/uPar.maxVal);
		
		// The unit bar divides by maxVal+1; without a unit bar, that renderer is switched off.
		if (uPar.unit && progressU)
			progressU.material.SetFloat("_progress", 1f*uPar.unitsCount/(uPar.maxVal+1));
		else if (progressU)
			progressU.enabled = false;
		
		UpdateBkg();
	}
	
	public virtual void UpdateBkg()
	{
		Vector3 bounds = text.renderer.bounds.size;
		
		// Width is the text width plus 1 but at least 7, so 9.2 becomes 10.2 and 4 becomes 7;
		// height is fixed at 2.4, growing by 0.8 and shifting down 0.4 when the unit bar shows.
		Vector3 size = bounds + new Vector3(1.0f,0.4f,0);
		size.x = Mathf.Max(7f, size.x);
		size.y = 2.4f;
		float shift = 0;
		
		if (uPar.unit && progressU)
		{
			size.y += 0.8f;
			shift = -0.4f;
		}
		
		bkg.transform.localScale = new Vector3(size.x, size.y, 1);
		bkg.transform.localPosition = new Vector3(0, shift, 0.3f);
		
		bkg.SendMessage("Calculate");
	}
}
