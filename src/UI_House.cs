/*
 * Shows one upgrade's building panel: its name, description, price and prerequisite, a build or
 * upgrade button, and for unit upgrades a recruit box with current and next level stats. Open
 * stores the upgrade and activates the object, which makes OnEnable read the upgrade's parameters
 * and fill every text and button. Upgrade and Recruit spend gems or gold, change the stored level
 * or unit count, save, then close the panel and show the in-game UI again.
 */
using UnityEngine;

[System.Serializable]
public class UI_House : MonoBehaviour
{
	public GameObject ingameUI;
	public TextMesh textName;
	public TextMesh textDescription;
	public TextMesh textSName;
	public TextMesh textSoldier;
	public TextMesh uPrice;
	public TextMesh rPrice;
	public GameObject soldierBox;
	public GameObject upgradeButton;
	public GameObject buildButton;
	public GameObject recruitButton;
	public Renderer portrait;
	public TextMesh unit1Text;
	public TextMesh unit2Text;
	public Renderer progressL;
	public Renderer progressU;
	public Material[] progressMat;
	private eUpgrade upgrade;
	[System.NonSerialized]
	public static UI_House instance;
	
	private Unit unit;
	
	private UParam uPar;
	
	public void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sets upgrade before activating, because activation runs OnEnable, which reads it.
	/// </summary>
	public static void Open(eUpgrade upgrade)
	{
		instance.upgrade = upgrade;
		instance.ingameUI.SetActive(false);
		instance.gameObject.SetActive(true);
	}
	
	public void PrintProgress()
	{
		if (!uPar) return;
		if (progressL)
		{
			// The material is picked by maxVal - 5, so maxVal 5 uses progressMat[0]; multiplying
			// by 1f makes a level of 2 out of 5 give 0.4 instead of integer 0.
			progressL.material = progressMat[uPar.maxVal - 5];
			progressL.material.SetFloat("_progress", uPar.GetVal() * 1f / uPar.maxVal);
		}
		// Units fill against maxVal + 1 slots, e.g. 3 units at maxVal 5 give 0.5.
		if (uPar.unit && progressU) progressU.material.SetFloat("_progress", uPar.unitsCount * 1f / (uPar.maxVal + 1));
	}
	
	public void OnEnable()
	{
		uPar = Upgrades.GetParam((int)upgrade);
		var up = (int)upgrade;
		var val = uPar.GetVal();
		var p = uPar.UpgradePriceGem();
		
		textName.text = Trl.Get("tUpgrade_" + up + "_H");
		textDescription.text = Trl.GetFormat("tUpgrade_" + up + "_D", ""+ uPar.GetVal());
		if (uPar.unit && val > 0 && val < uPar.maxVal) textDescription.text += "\n" + Trl.Get("tUpgradeInfoB");
		// Level 0 shows the build cost and any missing prerequisite, a level below max shows the
		// upgrade cost, and the top level shows no cost; a price of 1 uses the singular text.
		if (val > 0)
		{
			if (val < uPar.maxVal)
				if (p == 1) textDescription.text += "\n\n" + Trl.Get("tUpgradeCost1");
				else 		textDescription.text += "\n\n" + Trl.GetFormat("tUpgradeCost", ""+ p);
		}
		else
		{
			if (p == 1) textDescription.text += "\n\n" + Trl.Get("tBuildCost1");
			else 		textDescription.text += "\n\n" + Trl.GetFormat("tBuildCost", ""+ p);
			if (!uPar.IsPreviousAvailable())
			{
				var pr = (int)uPar.previous;
				textDescription.text += "\n" + Trl.Get("tRequiredBuilding") + " " + Trl.Get("tUpgrade_" + pr + "_H");
			}
		}
		textDescription.gameObject.SendMessage("TextChanged");
		uPrice.text = ""+ p;
		
		upgradeButton.SetActive(false);
		buildButton.SetActive(false);
		// The first else binds to the inner if and hides the upgrade button at the top level; the
		// second belongs to the outer if and shows the build button for level 0.
		if (val > 0)
		if (val < uPar.maxVal)
		{
			upgradeButton.SetActive(true);
			upgradeButton.SendMessage("SetEnabled", p <= Player.GetGems());
		}
		else upgradeButton.SetActive(false);
		else
		{
			buildButton.SetActive(true);
			buildButton.SendMessage("SetEnabled", p <= Player.GetGems() && uPar.IsPreviousAvailable());
		}
		
		unit = null;
		if (uPar.unit)
		{
			var h = Resources.Load(UnitLoader.GetPathByUpgrade(upgrade, uPar.GetVal())) as GameObject;
			if (h) unit = h.GetComponent<Unit>();
		}
		if (unit)
		{
			soldierBox.SetActive(true);
			// Recruiting is offered while fewer than six units are held.
			if (uPar.GetUnitsCount() < 6)
			{
				recruitButton.SetActive(true);
				rPrice.text = ""+ RecruitPrice();
				recruitButton.SendMessage("SetEnabled", RecruitPrice() <= Player.GetGold());
			}
			else recruitButton.SetActive(false);
			textSName.text = Trl.Get("tUpgrade_" + up);
			textSoldier.text = Trl.Get("tUpgrade_" + up + "_U");
			textSoldier.gameObject.SendMessage("TextChanged");
			portrait.material = unit.portrait;
			var a = UnitLoader.FindUnitByUpgrade((eUpgrade)up, val);
			if (a) unit1Text.text = "" + val + "\n" + a.GetTextForUpgrades();
			else unit1Text.text = "";
			unit2Text.text = "";
			if (val < uPar.maxVal)
			{
				a = UnitLoader.FindUnitByUpgrade((eUpgrade)up, val + 1);
				if (a) unit2Text.text = "" + (val + 1) + "\n" + a.GetTextForUpgrades();
				else unit2Text.text = "";
			}
		}
		else soldierBox.SetActive(false);
		
		PrintProgress();
	}
	
	public int RecruitPrice()
	{
		return unit ? unit.RecruitPrice() : 0;
	}
	
	public void Recruit()
	{
		if (!unit) return;
		if (Player.GetGold() < RecruitPrice()) return;
		
		Player.AddGold(-RecruitPrice());
		uPar.SetUnitsCount(uPar.GetUnitsCount() + 1);
		Player.SaveToDisk();
		
		gameObject.SetActive(false);
		instance.ingameUI.SetActive(true);
	}
	
	public void Upgrade()
	{
		if (uPar.GetVal() == 0 && !uPar.IsPreviousAvailable()) return;
		var p = uPar.UpgradePriceGem();
		if (Player.GetGems() < p) return;
		
		Player.AddGems(-p);
		uPar.SetVal(uPar.GetVal() + 1);
		Player.SaveToDisk();
		
		gameObject.SetActive(false);
		instance.ingameUI.SetActive(true);
	}
}
