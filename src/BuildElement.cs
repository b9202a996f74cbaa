/*
 * Gives a placeable element three looks: its first child as the regular model, plus green and red
 * copies made on first use. Each copy gets a BoxCollider on the baseElement layer and materials
 * from ChangeMaterial. SetGreen and SetRed show a copy and disable the element's MeshCollider and
 * MapElement. SetRegular restores them, and Build also destroys both copies.
 */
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
	
	/// <summary>
	/// Defaults for the icon placement that BuildBaseWindow reads: size, offset from the button and
	/// tilt.
	/// </summary>
	public BuildElement()
	{
		id = -1;
		scale = 0.1f;
		offset = new Vector3(0, -0.2f, -0.4f);
		angle = 60;
	}
	
	public virtual void Awake()
	{
		if (!regular)
		{
			// The first child is taken as the regular model.
			Transform child = transform.GetChild(0);
			if (child)
			{
				regular = child.gameObject;
			}
		}
	}
	
	public virtual void CreateGreen()
	{
		if (!green)
		{
			// The copy is made at the regular model's world pose and then parented, so it overlaps
			// the model; only it and its direct children are recoloured.
			green = (GameObject) GameObject.Instantiate(regular, regular.transform.position, regular.transform.rotation);
			green.layer = LayerMask.NameToLayer("baseElement");
			BoxCollider col = (BoxCollider) green.AddComponent(typeof(BoxCollider));
			green.transform.parent = transform;
			if (green.renderer)
			{
				green.renderer.material = ChangeMaterial.GetGreen(green.renderer.sharedMaterial);
			}
			foreach (Transform t in green.transform)
			{
				if (t.renderer)
				{
					t.renderer.material = ChangeMaterial.GetGreen(t.renderer.sharedMaterial);
				}
			}
		}
	}
	
	public virtual void CreateRed()
	{
		if (!red)
		{
			// Same steps as CreateGreen, using ChangeMaterial.GetRed.
			red = (GameObject) GameObject.Instantiate(regular, regular.transform.position, regular.transform.rotation);
			red.layer = LayerMask.NameToLayer("baseElement");
			BoxCollider col = (BoxCollider) red.AddComponent(typeof(BoxCollider));
			red.transform.parent = transform;
			if (red.renderer)
			{
				red.renderer.material = ChangeMaterial.GetRed(red.renderer.sharedMaterial);
			}
			foreach (Transform t in red.transform)
			{
				if (t.renderer)
				{
					t.renderer.material = ChangeMaterial.GetRed(t.renderer.sharedMaterial);
				}
			}
		}
	}
	
	public virtual void SetGreen()
	{
		if (!green)
		{
			CreateGreen();
		}
		// Needs regular to be set already, by Awake or GetRegular.
		regular.SetActive(false);
		if (green)
		{
			green.SetActive(true);
		}
		if (red)
		{
			red.SetActive(false);
		}
		// While a copy is shown, the element's own MeshCollider and MapElement stay off until
		// SetRegular turns them back on.
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if (col)
		{
			col.enabled = false;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if (me)
		{
			me.enabled = false;
		}
	}
	
	public virtual void SetRed()
	{
		if (!red)
		{
			CreateRed();
		}
		regular.SetActive(false);
		if (green)
		{
			green.SetActive(false);
		}
		if (red)
		{
			red.SetActive(true);
		}
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if (col)
		{
			col.enabled = false;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if (me)
		{
			me.enabled = false;
		}
	}
	
	public virtual void Build()
	{
		// Restores the regular look and components first, then discards both coloured copies.
		SetRegular();
		if (green)
		{
			GameObject.Destroy(green);
		}
		if (red)
		{
			GameObject.Destroy(red);
		}
	}
	
	public virtual GameObject GetRegular()
	{
		if (!regular)
		{
			// Looked up on demand, so it also works before Awake has run; with no children it
			// returns null.
			Transform child = null;
			foreach (Transform t in transform)
			{
				child = t;
				break;
			}
			if (child)
			{
				regular = child.gameObject;
			}
		}
		return regular;
	}
	
	public virtual void SetRegular()
	{
		regular.SetActive(true);
		if (green)
		{
			green.SetActive(false);
		}
		if (red)
		{
			red.SetActive(false);
		}
		MeshCollider col = (MeshCollider) GetComponent(typeof(MeshCollider));
		if (col)
		{
			col.enabled = true;
		}
		MapElement me = (MapElement) GetComponent(typeof(MapElement));
		if (me)
		{
			me.enabled = true;
		}
	}
}
