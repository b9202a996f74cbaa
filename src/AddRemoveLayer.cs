/*
 * Registers a named input layer with MUI_Input while enabled and removes it when disabled; the
 * name defaults to house.
 */
using System;
using UnityEngine;

[Serializable]
public class AddRemoveLayer : MonoBehaviour
{
	public string layerName;

	public AddRemoveLayer()
	{
		layerName = "house";
	}

	public virtual void OnEnable()
	{
		MUI_Input.AddLayer(layerName);
	}

	public virtual void OnDisable()
	{
		MUI_Input.RemoveLayer(layerName);
	}

	public virtual void Main()
	{
	}
}
