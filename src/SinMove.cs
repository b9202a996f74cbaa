/*
 * Bobs the object about its start position, offset by vector times the sine of time times speed,
 * so it swings within plus or minus vector.
 */
using UnityEngine;

[System.Serializable]
public class SinMove : MonoBehaviour
{
	public float speed = 5.0f;
	public Vector3 vector = new Vector3(0, 1, 0);
	private Vector3 org;

	public virtual void Start()
	{
		org = transform.position;
	}
	
	public virtual void Update()
	{
		transform.position = org + vector * Mathf.Sin(Time.time * speed);
	}
}
