using UnityEngine;
using Boo.Lang.Runtime;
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

		float y = pos.y + plusY;
		Vector3 got = leveldescr[0].transform.position;
		float npcY = got.y = y;
		Vector3 tmpVec6 = got;
		leveldescr[0].transform.position = tmpVec6;
		pos.y = pos.y - dy;
		CreateButtons(scrolls2, 2);
		
		float y2 = pos.y + plusY;
		Vector3 got2 = leveldescr[1].transform.position;
		float npcY2 = got2.y = y2;
		Vector3 tmpVec7 = got2;
		leveldescr[1].transform.position = tmpVec7;
		pos.y = pos.y - dy;
		CreateButtons(scrolls3, 3);
		
		float y3 = pos.y + plusY;
		Vector3 got3 = leveldescr[2].transform.position;
		float npcY3 = got3.y = y3;
		Vector3 tmpVec8 = got3;
		leveldescr[2].transform.position = tmpVec8;
		pos.y = pos.y - dy;
		CreateButtons(scrolls4, 4);
		
		float y4 = pos.y + plusY;
		Vector3 got4 = leveldescr[3].transform.position;
		float npcY4 = got4.y = y4;
		Vector3 tmpVec9 = got4;
		leveldescr[3].transform.position = tmpVec9;
		pos.y = pos.y - dy;
		CreateButtons(scrolls5, 5);
		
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
		if (!uPar) textName.text = (("Wrong upgrade: ")) + (upgrade); else
		{
		int val = uPar.GetVal();
		uCost = uPar.UpgradePriceGem();
		textName.text = Trl.Get(("tUpgrade_") + (u));
		textDescription.text = Trl.GetFormat("tHouseLevel", ((string.Empty)) + (val), ((string.Empty)) + (uPar.maxVal));
		if (val < uPar.maxVal) if (uCost == 1) textDescription.text = textDescription.text + (((((("         ")) + (Trl.Get("tUpgradeCost1"))))));
		else
		textDescription.text = textDescription.text + (((((("        ")) + (Trl.GetFormat("tUpgradeCost", ((string.Empty)) + (uCost)))))));
		textDescription.text = textDescription.text + (((((("\n")) + (Trl.GetFormat((("tUpgrade_")) + (u) + ("_D"), ((string.Empty)) + (uPar.GetVal())))))));
		
		textDescription.gameObject.SendMessage("TextChanged");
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
			Vector3 pos1 = pos;
			Quaternion rot = scrollWindowPrefab.transform.rotation;
			GameObject go = (GameObject) UnityEngine.Object.Instantiate(scrollWindowPrefab, pos1, rot);
			go.transform.parent = scrollWindowPrefab.transform.parent;
			ScrollShopButton ssb = (ScrollShopButton)go.GetComponent(typeof(ScrollShopButton));
			ssb.Setup(sc[i], level);
			pos.y = pos.y - dys;
			++i;
		}
	}
}
