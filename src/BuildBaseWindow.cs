/*
 * Runs a build menu and places a preview object on the map. On enable it spawns one category
 * button for each eBuildCategory value and one object button for each BuildElement child of
 * elements. Each object button stores its category index in its name, and ShowCategoryButtons
 * filters on that name. Choose clones the matching element as a green preview, dummy, snapped to
 * the map at the camera target. Rotation and ground-raycast dragging move the preview. Build
 * records it in baseElement, and CancelBuild destroys it. drag is static, so every instance shares
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class BuildBaseWindow : MonoBehaviour
{
	public GameObject buttons;
	public Transform elements;
	public GameObject prefabButtonCategory;
	public GameObject prefabButtonObject;
	
	public Vector3 pos;
	public int angle;
	
	public int index;
	public int id;
	public GameObject dummy;
	public GameObject right;
	public GameObject left;
	
	[NonSerialized]
	public static bool drag;
	
	private int category;
	
	public BaseElement[] baseElement;
	
	public int beCount;
	
	private GameObject[] categoryButtons;
	
	private GameObject[] buildButtons;
	
	public virtual void Awake()
	{
		// Fixed capacity of 256 records; AddBaseElement refuses once beCount passes 255, so
		// indices stay within 0..255.
		baseElement = new BaseElement[256];
	}
	
	public virtual void OnEnable()
	{
		MUI_Input.AddLayer("baseElement");
		buttons.SetActive(false);
		StartCoroutine_Auto(BuildButtons());
	}
	
	public virtual void OnDisable()
	{
		MUI_Input.RemoveLayer("baseElement");
		Message.Hide();
		if (dummy)
		{
			GameObject.Destroy(dummy);
		}
		buttons.SetActive(false);
		DestroyButtons();
	}
	
	public virtual IEnumerator BuildButtons()
	{
		DestroyButtons();
		// Waits one frame so the buttons passed to Destroy above are actually removed before new
		// ones are instantiated.
		yield return null;
		// The templates are activated only while cloning so the copies start active, and they are
		// hidden again once the loop ends.
		prefabButtonCategory.SetActive(true);
		prefabButtonObject.SetActive(true);
		var buttonScale = prefabButtonCategory.transform.localScale.y;
		categoryButtons = new GameObject[(int)eBuildCategory.num];
		int count = 0;
		// First pass counts BuildElement children so buildButtons is sized exactly; children
		// without the component are skipped in both passes.
		foreach (Transform t in elements)
		{
			if (t.GetComponent(typeof(BuildElement)))
			{
				count++;
			}
		}
		buildButtons = new GameObject[count];
		index = 0;
		int c = 0;
		while (c < (int)eBuildCategory.num)
		{
			// Category buttons stack downward one button height apart; with a scale of 0.5,
			// category 2 sits 1 unit below the template.
			categoryButtons[c] = (GameObject) GameObject.Instantiate(prefabButtonCategory, prefabButtonCategory.transform.position - Vector3.up * c * buttonScale, Quaternion.identity);
			categoryButtons[c].SendMessage("MUI_SetParam", c);
			int pos = 0;
			foreach (Transform t in elements)
			{
				BuildElement be = (BuildElement) t.GetComponent(typeof(BuildElement));
				if (!be || (int) be.category != c)
				{
					continue;
				}
				// Objects fill a grid four columns wide that starts on their category's row; pos 5
				// in category 1 lands in column 1, at -(1+1) = -2 button heights.
				buildButtons[index] = (GameObject) GameObject.Instantiate(prefabButtonObject, prefabButtonObject.transform.position + new Vector3(pos % 4 * buttonScale, (-c - pos / 4) * buttonScale, 0), Quaternion.identity);
				buildButtons[index].SendMessage("MUI_SetParam", be.id);
				// The category index as text; ShowCategoryButtons compares it with the requested
				// category.
				buildButtons[index].name = string.Empty + c;
				if (be.GetRegular())
				{
					// The icon is a copy of the element's model parented to the button. Only the
					// icon and its direct children move to the MUI layer. It is then placed,
					// scaled and tilted using that element's offset, scale, rotate and angle.
					var icon = (GameObject) GameObject.Instantiate(be.GetRegular());
					icon.transform.parent = buildButtons[index].transform;
					icon.layer = LayerMask.NameToLayer("MUI");
					foreach (Transform i in icon.transform)
					{
						i.gameObject.layer = LayerMask.NameToLayer("MUI");
					}
					icon.transform.localPosition = be.offset;
					icon.transform.localScale = new Vector3(1, 1, 1) * be.scale;
					icon.transform.Rotate(0, be.rotate, 0);
					icon.transform.Rotate(-be.angle, 0, 0);
				}
				pos++;
				index++;
			}
			c++;
		}
		prefabButtonCategory.SetActive(false);
		prefabButtonObject.SetActive(false);
		// -1 matches no button name, so every object button starts hidden.
		ShowCategoryButtons(-1);
		Message.Show("tBuildInstructions1");
	}
	
	public virtual void ShowCategoryButtons(int cat)
	{
		// Returns early while no buttons exist, for example before the coroutine has filled the
		// array.
		if (buildButtons == null)
		{
			return;
		}
		foreach (GameObject go in buildButtons)
		{
			if (go)
			{
				go.SetActive(go.name == string.Empty + cat);
			}
		}
	}
	
	public virtual void DestroyButtons()
	{
		if (buildButtons != null)
		{
			foreach (GameObject go in buildButtons)
			{
				GameObject.Destroy(go);
			}
			buildButtons = null;
		}
		if (categoryButtons != null)
		{
			foreach (GameObject go in categoryButtons)
			{
				GameObject.Destroy(go);
			}
			categoryButtons = null;
		}
	}
	
	public virtual void AddBaseElement()
	{
		// After 256 records further elements are not stored, though Build still turns the preview
		// into a built object.
		if (beCount > 255)
		{
			return;
		}
		var be = new BaseElement();
		be.id = ((BuildElement) dummy.GetComponent(typeof(BuildElement))).id;
		be.pos = dummy.transform.position;
		be.angle = dummy.transform.eulerAngles.y;
		baseElement[beCount] = be;
		beCount++;
	}
	
	public virtual void Build()
	{
		if (!dummy)
		{
			return;
		}
		// The preview switches to its regular look and is recorded, then dummy is cleared so later
		// choices no longer destroy or move it.
		dummy.SendMessage("Build");
		AddBaseElement();
		dummy = null;
		buttons.SetActive(false);
		Message.Show("tBuildInstructions1");
		ShowCategoryButtons(-1);
	}
	
	public virtual void CancelBuild()
	{
		if (!dummy)
		{
			return;
		}
		GameObject.Destroy(dummy);
		buttons.SetActive(false);
		Message.Show("tBuildInstructions1");
		ShowCategoryButtons(-1);
	}
	
	public virtual void OpenCategory(int i)
	{
		CancelBuild();
		category = i;
		ShowCategoryButtons(category);
	}
	
	public virtual void Choose(int i)
	{
		if (dummy)
		{
			GameObject.Destroy(dummy);
		}
		id = i;
		// The preview starts at the camera target, snapped by UpdatePos, and reuses the last
		// angle, so rotation carries over between choices.
		pos = CameraMove.tp.position;
		UpdatePos();
		buttons.SetActive(true);
		foreach (Transform t in elements)
		{
			BuildElement be = (BuildElement) t.GetComponent(typeof(BuildElement));
			// Only the first child with a matching id is cloned.
			if (be && be.id == id)
			{
				dummy = (GameObject) GameObject.Instantiate(t.gameObject, pos, Quaternion.identity);
				Vector3 euler = dummy.transform.eulerAngles;
				euler.y = angle;
				dummy.transform.eulerAngles = euler;
				dummy.SetActive(true);
				dummy.SendMessage("SetGreen");
				Message.Show("tBuildInstructions2");
				break;
			}
		}
	}
	
	public virtual void RotateRight()
	{
		// Steps of 60 degrees; from 300 this gives 360, which is kept, and the next step gives 420
		// - 360 = 60.
		angle += 60;
		if (angle > 360)
		{
			angle -= 360;
		}
		UpdateDummy();
	}
	
	public virtual void RotateLeft()
	{
		angle -= 60;
		// From 0 this gives -60 + 360 = 300.
		if (angle < 0)
		{
			angle += 360;
		}
		UpdateDummy();
	}
	
	public virtual void UpdatePos()
	{
		// A round trip through cube coordinates snaps pos to the map's grid, then the height is
		// taken from the map.
		pos = Map.Cube2World(Map.World2Cube(pos));
		pos.y = Map.GetH(pos);
	}
	
	public virtual void UpdateDummy()
	{
		if (dummy)
		{
			Vector3 euler = dummy.transform.eulerAngles;
			euler.y = angle;
			dummy.transform.eulerAngles = euler;
			dummy.transform.position = pos;
		}
	}
	
	public virtual void Update()
	{
		// A release ends any drag and skips the rest of the frame.
		if (MUI_Input.bUp)
		{
			if (drag)
			{
				drag = false;
			}
			return;
		}
		if (dummy && MUI_Input.hitObject)
		{
			// A press on a child of the preview starts a drag and hides the object buttons; a
			// press on anything else moves nothing this frame.
			if (MUI_Input.hitObject.transform.parent == dummy.transform)
			{
				drag = true;
				ShowCategoryButtons(-1);
			}
			return;
		}
		if (dummy && drag && MUI_Input.drag)
		{
			// Casts from the camera under the pointer against the ground layer only, up to 100
			// units away.
			var mask = LayerMask.GetMask("ground");
			var ray = ((Camera) CameraMove.t.GetComponent(typeof(Camera))).ScreenPointToRay(Input.mousePosition);
			var hit = default(RaycastHit);
			if (Physics.Raycast(ray, out hit, 100, mask))
			{
				pos = hit.point;
				UpdatePos();
				UpdateDummy();
			}
		}
	}
}
