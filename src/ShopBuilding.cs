/*
 * Lays out a shop panel of scroll buttons in five levels by cloning a template window once per
 * scroll and stepping each clone lower, then removes the template. It also shows one upgrade's
 * level, gem price and description, and spends gems to raise it by one. Awake builds the layout
 * and OnEnable fills the texts. UpgradeNow charges the cost and uses the parameter cached by the
 * last UpdateTextsAndButtons call, so that refresh must run first.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ShopBuilding : MonoBehaviour
{
	public eUpgrade upgrade;
	public TextMesh textName;
	public TextMesh textDescription;
	public GameObject upgradeButton;
	public eScroll[] scrolls1;
	public eScroll[] scrolls2;
	public eScroll[] scrolls3;
	public eScroll[] scrolls4;
	public eScroll[] scrolls5;
	public GameObject scrollWindowPrefab;
	public GameObject[] leveldescr;
	public float dys = 2f;
	public float dy = 1f;
	private UParam uPar;
	private int uCost = 1;
	private Vector3 pos;
	
	public virtual void Awake()
	{
		float plusY = 1.1f;
		pos = scrollWindowPrefab.transform.position;
		CreateButtons(scrolls1, 1);

		// Each header is set 1.1 units above the slot after the level just built, then a gap of dy
		// opens before the next level. So header 0 sits between levels 1 and 2. For example, with
		// the template at y 0, dys 2, dy 1 and two level-1 scrolls: buttons at 0 and -2, pos -4,
		// header at -2.9, level-2 buttons from -5.
		float y = pos.y + plusY;
		Vector3 descrPos = leveldescr[0].transform.position;
		descrPos.y = y;
		leveldescr[0].transform.position = descrPos;
		pos.y = pos.y - dy;
		CreateButtons(scrolls2, 2);
		
		float y2 = pos.y + plusY;
		Vector3 descrPos2 = leveldescr[1].transform.position;
		descrPos2.y = y2;
		leveldescr[1].transform.position = descrPos2;
		pos.y = pos.y - dy;
		CreateButtons(scrolls3, 3);
		
		float y3 = pos.y + plusY;
		Vector3 descrPos3 = leveldescr[2].transform.position;
		descrPos3.y = y3;
		leveldescr[2].transform.position = descrPos3;
		pos.y = pos.y - dy;
		CreateButtons(scrolls4, 4);
		
		float y4 = pos.y + plusY;
		Vector3 descrPos4 = leveldescr[3].transform.position;
		descrPos4.y = y4;
		leveldescr[3].transform.position = descrPos4;
		pos.y = pos.y - dy;
		CreateButtons(scrolls5, 5);
		
		// The template is destroyed only after every clone exists, since CreateButtons reads its
		// position, rotation and parent.
		UnityEngine.Object.Destroy(scrollWindowPrefab);
	}
	
	public virtual void OnEnable()
	{
		UpdateTextsAndButtons();
	}
	
	public virtual void UpdateTextsAndButtons()
	{
		int u = (int)upgrade;
		uPar = Upgrades.GetParam((int)upgrade);
		// When no parameter exists, only the name text changes, and the description and button
		// keep their earlier state.
		if (!uPar) textName.text = "Wrong upgrade: " + upgrade; else
		{
		int val = uPar.GetVal();
		uCost = uPar.UpgradePriceGem();
		textName.text = Trl.Get("tUpgrade_" + u);
		textDescription.text = Trl.GetFormat("tHouseLevel", string.Empty + val, string.Empty + uPar.maxVal);
		// The price line is added only below the maximum level. The else belongs to the inner if,
		// so a cost of exactly 1 uses the singular text.
		if (val < uPar.maxVal) if (uCost == 1) textDescription.text = textDescription.text + "         " + Trl.Get("tUpgradeCost1");
		else
		textDescription.text = textDescription.text + "        " + Trl.GetFormat("tUpgradeCost", string.Empty + uCost);
		textDescription.text = textDescription.text + "\n" + Trl.GetFormat("tUpgrade_" + u + "_D", string.Empty + uPar.GetVal());
		
		textDescription.gameObject.SendMessage("TextChanged");
		// The button is active only when a level remains and the player can pay, which is the only
		// check before UpgradeNow spends gems.
		upgradeButton.SetActive(val < uPar.maxVal && Player.GetGems() >= uCost);
			}
	}
	
	public virtual void UpgradeNow()
	{
		Player.AddGems(-uCost);
		uPar.SetVal(uPar.GetVal() + 1);
		UpdateTextsAndButtons();
	}
	
	public virtual void CreateButtons(eScroll[] sc, int level)
	{
		int i = 0;
		int len = sc.Length;
		while (i < len)
		{
			Quaternion rot = scrollWindowPrefab.transform.rotation;
			GameObject go = (GameObject) UnityEngine.Object.Instantiate(scrollWindowPrefab, pos, rot);
			go.transform.parent = scrollWindowPrefab.transform.parent;
			ScrollShopButton ssb = (ScrollShopButton)go.GetComponent(typeof(ScrollShopButton));
			ssb.Setup(sc[i], level);
			// pos is shared across calls, so each level continues below the last button of the
			// previous one.
			pos.y = pos.y - dys;
			++i;
		}
	}
}
