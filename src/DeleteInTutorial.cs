using System;
using UnityEngine;

[Serializable]
public class DeleteInTutorial : MonoBehaviour
{
	/// <summary>
	/// Destroys its object at start while the tutorial runs.
	/// </summary>
	public virtual void Start()
	{
		if (Tutorial.tutorial) UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
