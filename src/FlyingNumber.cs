using UnityEngine;

// The one in the scene is the template (a TextMesh); Show copies it, the copy rises and goes away.
[System.Serializable]
public class FlyingNumber : MonoBehaviour
{
	public float speed = 2;
	public float lifeTime = 1.5f;
	[System.NonSerialized]
	private static FlyingNumber inst;
	private float end;

	public void Awake()
	{
		if (inst) return;
		inst = this;
		GetComponent<TextMesh>().text = "";
	}

	public static void Show(float value, Vector3 pos)
	{
		if (!inst) return;
		GameObject go = (GameObject)Instantiate(inst.gameObject, pos, inst.transform.rotation);
		go.GetComponent<TextMesh>().text = "" + Mathf.RoundToInt(value);
		go.GetComponent<FlyingNumber>().end = Time.time + inst.lifeTime;
	}

	public void Update()
	{
		if (end == 0) return;
		transform.position += Vector3.up * speed * Time.deltaTime;
		if (Time.time > end) Destroy(gameObject);
	}
}
