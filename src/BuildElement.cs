using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class BuildElement : MonoBehaviour
{
	public eBuildCategory category;
	
	public int id;
	
	private GameObject regular;
	
	private GameObject green;
	
	private GameObject red;
	
	public float scale;
	
	public Vector3 offset;
	
	public int angle;
	
	public int rotate;
	
	public BuildElement()
	{
		id = -1;
		scale = 0.1f;
		offset = new Vector3(0, -0.2f, -0.4f);
		angle = 60;
	}
	
	public virtual void Awake()
	{
		if (!(bool) regular)
		{
			Transform child = transform.GetChild(0);
			if ((bool) child)
			{
				regular = child.gameObject;
			}
		}
	}
	
	public virtual void CreateGreen()
	{
		if (!(bool) green)
		{
			green = (GameObject) GameObject.Instantiate(regular, regular.transform.position, regular.transform.rotation);
			green.layer = LayerMask.NameToLayer("baseElement");
			BoxCollider col = (BoxCollider) green.AddComponent(typeof(BoxCollider));
			green.transform.parent = transform;
			if ((bool) green.renderer)
			{
				green.renderer.material = ChangeMaterial.GetGreen(green.renderer.sharedMaterial);
			}
			foreach (Transform t in green.transform)
			{
				if ((bool) t.renderer)
				{
					t.renderer.material = ChangeMaterial.GetGreen(t.renderer.sharedMaterial);
				}
			}
		}
	}
	
	public virtual void CreateRed()
	{
		if (!(bool) red)
		{
			red = (GameObject) GameObject.Instantiate(regular, regular.transform.position, regular.transform.rotation);
			red.layer = LayerMask.NameToLayer("baseElement");
			BoxCollider col = (BoxCollider) red.AddComponent(typeof(BoxCollider));
			red.transform.parent = transform;
			if ((bool) red.renderer)
			{
				red.renderer.material = ChangeMaterial.GetRed(red.renderer.sharedMaterial);
			}
			foreach (Transform t in red.transform)
			{
				if ((bool) t.renderer)
				{
					t.renderer.material = ChangeMaterial.GetRed(t.renderer.sharedMaterial);
				}
			}
		}
	}
	
	public virtual void SetGreen()
	{
		if (!(bool) green)
		{
			CreateGreen();
		}
		regular.SetActive(false);
		if ((bool) green)
		{
			green.SetActive(true);
		}
		if ((bool) red)
		{
			red.SetActive(false);
		}
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if ((bool) col)
		{
			col.enabled = false;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if ((bool) me)
		{
			me.enabled = false;
		}
	}
	
	public virtual void SetRed()
	{
		if (!(bool) red)
		{
			CreateRed();
		}
		regular.SetActive(false);
		if ((bool) green)
		{
			green.SetActive(false);
		}
		if ((bool) red)
		{
			red.SetActive(true);
		}
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if ((bool) col)
		{
			col.enabled = false;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if ((bool) me)
		{
			me.enabled = false;
		}
	}
	
	public virtual void Build()
	{
		SetRegular();
		if ((bool) green)
		{
			GameObject.Destroy(green);
		}
		if ((bool) red)
		{
			GameObject.Destroy(red);
		}
	}
	
	public virtual GameObject GetRegular()
	{
		if (!(bool) regular)
		{
			Transform child = null;
			foreach (Transform t in transform)
			{
				child = t;
				break;
			}
			if ((bool) child)
			{
				regular = child.gameObject;
			}
		}
		return regular;
	}
	
	public virtual void SetRegular()
	{
		regular.SetActive(true);
		if ((bool) green)
		{
			green.SetActive(false);
		}
		if ((bool) red)
		{
			red.SetActive(false);
		}
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if ((bool) col)
		{
			col.enabled = true;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if ((bool) me)
		{
			me.enabled = true;
		}
	}
}
