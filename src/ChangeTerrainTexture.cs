/*
 * Swaps a terrain renderer between high- and low-detail materials to follow the terrainTexture
 * setting, checking about every 1.31 seconds. Materials load once into static arrays shared by all
 * instances, and hi and lo entries pair by index.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeTerrainTexture : MonoBehaviour
{
	public string[] hi = { "Teren_desert", "Teren_green_base_human", "Teren_green_noWater", "Teren_green" };

	public string[] lo = { "LOW_Teren_desert", "LOW_Teren_green_base_human", "LOW_Teren_green_noWater", "LOW_Teren_green" };

	[NonSerialized] private static Material[] matHi;

	[NonSerialized] private static Material[] matLo;

	private bool currentSettings;

	private float time;

	public virtual void Awake()
	{
		if (matHi == null) {
			matHi = new Material[this.hi.Length];
			matLo = new Material[this.hi.Length];
			for (int i = 0; i < this.hi.Length; i++) {
				matHi[i] = Resources.Load("Terrain/" + this.hi[i]) as Material;
				matLo[i] = Resources.Load("Terrain/" + this.lo[i]) as Material;
			}
		}
		// Storing the opposite of the setting makes the first timed Update call Check.
		this.currentSettings = !MUI_data.Get(eCheck.terrainTexture);
	}

	public virtual void Update()
	{
		if (this.time >= Time.time) return;
		this.time = Time.time + 1.31f;
		if (this.currentSettings != MUI_data.Get(eCheck.terrainTexture)) this.Check();
	}

	public virtual void Check()
	{
		this.currentSettings = MUI_data.Get(eCheck.terrainTexture);
		// Only a material whose name appears in the other quality's list is swapped, for its
		// same-index partner; any other material is left as it is.
		if (MUI_data.Get(eCheck.terrainTexture)) {
			int i = 0;
			for (; i < matLo.Length; i++) if (this.renderer.sharedMaterial.name == lo[i]) {
				this.renderer.material = matHi[i];
				return;
			}
		} else {
			int j = 0;
			for (; j < matLo.Length; j++) if (this.renderer.sharedMaterial.name == hi[j]) {
				this.renderer.material = matLo[j];
				break;
			}
		}
	}

	public virtual void Main()
	{
	}
}
