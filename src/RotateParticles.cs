/*
 * Turns this object about its Y axis by mprSpeed degrees every frame, whatever the frame time.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateParticles : MonoBehaviour
{
	private float magicParticlesRotation;

	public float mprSpeed;

	public RotateParticles()
	{
		magicParticlesRotation = 10f;
		mprSpeed = 1.75f;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		this.transform.Rotate(0f, mprSpeed, this.magicParticlesRotation * 0 * Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}
