/*
 * Pop-up that removes itself at start if the UsedCloudStorage preference exists, or whenever Close
 * is called.
 */
using UnityEngine;
using System;

[Serializable]
public class PopUpCloud : MonoBehaviour
{
	public virtual void Start ()
	{
		if (PlayerPrefs.HasKey("UsedCloudStorage")) Destroy(gameObject);
	}
	
	
	public virtual void Close ()
	{
		Destroy(gameObject);	
	}
}
