/*
 * Once per second, turns on the first n effects, where n is the remaining teleport capacity, and
 * the main effect whenever capacity is above 0. Starting time at 0 makes the first check
 * immediate.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TeleportEffects : MonoBehaviour
{
	public GameObject mainEffect;
	public GameObject[] effect;
	private float time;
	
	public virtual void Start()
	{
		time = 0;
	}
	
	public virtual void Update()
	{
		if (time > Time.time) return;
		time = Time.time + 1;
		int n = Teleport.GetCapacity();
		for (int i = 0; i < effect.Length; i++) effect[i].SetActive(i < n);
		mainEffect.SetActive(n > 0);
	}
}
