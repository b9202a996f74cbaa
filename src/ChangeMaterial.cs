/*
 * Hands out tinted copies of materials, green or red at 0.7 alpha. Each copy is cached per source,
 * so each source is copied once per tint.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChangeMaterial : MonoBehaviour
{
	[System.NonSerialized]
	static Dictionary<Material, Material> greens = new Dictionary<Material, Material>();
	[System.NonSerialized]
	static Dictionary<Material, Material> reds = new Dictionary<Material, Material>();

	public static Material GetGreen(Material m)
	{
		return Get(greens, m, new Color(0.3f, 1f, 0.3f, 0.7f));
	}

	public static Material GetRed(Material m)
	{
		return Get(reds, m, new Color(1f, 0.3f, 0.3f, 0.7f));
	}

	static Material Get(Dictionary<Material, Material> cache, Material m, Color c)
	{
		// A null or destroyed source is returned unchanged. A destroyed cached copy is made anew.
		if (!m) return m;
		Material t;
		if (cache.TryGetValue(m, out t) && t) return t;
		t = new Material(m);
		t.color = c;
		cache[m] = t;
		return t;
	}
}
