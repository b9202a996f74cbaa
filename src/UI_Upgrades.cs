/*
 * Drives the upgrade shop screen. On enable it shows the upgrade buttons, hides the in-game UI and
 * the description window, and may show a one-time free-bonus message and a restore-purchases
 * button, depending on the IAP manager. OpenDescripion stores the chosen UParam and its id in
 * fields that UpdateDescriptionText, UpdateDescriptionButtons and UpgradeNow then read, so it must
 * run before them. Premium upgrades are sold through a purchase button keyed by SKU, and the
 * others cost gems.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Upgrades : MonoBehaviour
{
	public GameObject ingameUI;
	public Renderer icon;
	public GameObject buttons;
	public GameObject descriptionWindow;
	public TextMesh descriptionTitle;
	public TextMesh descriptionText;
	public TextMesh priceText;
	public GameObject unitWindow;
	public TextMesh unit1Text;
	public TextMesh unit2Text;
	public GameObject upgradeButton;
	public GameObject buyButton;
	public GameObject getGemButton;
	public GameObject restorePurchasesButton;
	[NonSerialized]
	public static bool displayedIAPFreeBonusItemInfo = false;
	/// <summary>
	/// Set by OpenDescripion and read later by the description and upgrade methods.
	/// </summary>
	private int uid;
	private UParam uPar;

	public virtual void OnAwake()
	{
	}

	public virtual void OnEnable()
	{
		Player.Init();
		buttons.SetActive(true);
		descriptionWindow.SetActive(false);
		ingameUI.SetActive(false);
		UpdateText();
		ShowFreeBonusItemInfo();
		if ((bool)restorePurchasesButton)
		{
			if ((bool)IAPManager.Instance() && IAPManager.Instance().CanShowManualRestoreButton())
			{
				restorePurchasesButton.SetActive(true);
			}
			else
			{
				restorePurchasesButton.SetActive(false);
			}
		}
	}

	public static bool CanShowFreeBonusItemInfo()
	{
		return (!displayedIAPFreeBonusItemInfo && (bool)IAPManager.Instance() && IAPManager.HaveFreeBonusItem() && !Platform.noIAPshop);
	}

	public virtual void ShowFreeBonusItemInfo()
	{
		// The message is only offered on screens that have a buy button.
		if ((bool)buyButton && CanShowFreeBonusItemInfo())
		{
			displayedIAPFreeBonusItemInfo = true;
			string freeBonusItemSku = IAPManager.GetFreeBonusItemSku();
			int freeBonusItemId = IAPManager.GetFreeBonusItemId();
			string text = null;
			// When the sku equals "*", one of two generic messages is used; otherwise the message
			// names the sku's translated name. In both branches a negative item id picks the
			// AllPurchase variant and any other id picks OnePurchase.
			text = ((!(freeBonusItemSku == "*")) ? ((freeBonusItemId < 0) ? Trl.GetFormat("tIAPGetFreeBonusItemMessageAllPurchase", Trl.Get("tName_" + IAPManager.GetSkuForTrl(freeBonusItemSku))) : Trl.GetFormat("tIAPGetFreeBonusItemMessageOnePurchase", Trl.Get("tName_" + IAPManager.GetSkuForTrl(freeBonusItemSku)))) : ((freeBonusItemId >= 0) ? Trl.Get("tIAPGetBonusAnySecondItemMessageOnePurchase") : Trl.Get("tIAPGetBonusAnySecondItemMessageAllPurchase")));
			MessageBox.Show(text);
			return;
		}
	}

	public virtual void OnClickRestorePurchases()
	{
		if ((bool)IAPManager.Instance())
		{
			IAPManager.Instance().OnManualRestore();
			if ((bool)restorePurchasesButton)
			{
				// Hidden after one restore so it can't be pressed again until OnEnable checks the
				// IAP manager once more.
				restorePurchasesButton.SetActive(false);
			}
		}
	}

	public virtual void UpdateText()
	{
	}

	public virtual void OpenDescripion(UParam upar, Material mat)
	{
		uPar = upar;
		if (icon)
		{
			icon.material = mat;
		}
		int maxVal = uPar.maxVal;
		if ((bool)buyButton)
		{
			buyButton.SetActive(false);
		}
		upgradeButton.SetActive(false);
		getGemButton.SetActive(false);
		// Must be activated before UpdateDescriptionText and UpdateDescriptionButtons run, because
		// both return early while the window is inactive.
		descriptionWindow.SetActive(true);
		int level = uPar.GetVal();
		uid = (int)uPar.id;
		if (Trl.Has("tUpgrade_" + uid + "_name"))
		{
			descriptionTitle.text = Trl.GetNoBreaks("tUpgrade_" + uid + "_name");
		}
		else
		{
			descriptionTitle.text = Trl.GetNoBreaks("tUpgrade_" + uid);
		}
		if (level > 0)
		{
			// Level 0 gets no level line; level 2 of 5 adds "Level 2/5" under the title.
			descriptionTitle.text = descriptionTitle.text + "\n" + Trl.Get("tLevel") + " " + level + "/" + maxVal;
		}
		// The unit window compares the stats of one level with the next. Premium upgrades show
		// maxVal and maxVal+1, and the others show at least level 1, so an unbought upgrade shows
		// levels 1 and 2. A level with no matching unit shows empty text.
		if (uPar.unit)
		{
			if (uPar.premium)
			{
				level = maxVal;
			}
			else if (level < 1)
			{
				level = 1;
			}
			unitWindow.SetActive(true);
			Unit unit = UnitLoader.FindUnitByUpgrade((eUpgrade)uid, level);
			if (unit)
			{
				unit1Text.text = string.Empty + level + "\n" + unit.GetTextForUpgrades();
			}
			else
			{
				unit1Text.text = string.Empty;
			}
			unit = UnitLoader.FindUnitByUpgrade((eUpgrade)uid, level + 1);
			if (unit)
			{
				unit2Text.text = string.Empty + (level + 1) + "\n" + unit.GetTextForUpgrades();
			}
			else
			{
				unit2Text.text = string.Empty;
			}
		}
		else
		{
			unitWindow.SetActive(false);
		}
		UpdateDescriptionText();
		UpdateDescriptionButtons();
		// The upgrade button grid stays hidden while a description is open.
		buttons.SetActive(false);
	}

	public virtual void UpdateDescriptionButtons()
	{
		// Returns early when no description is open, so calls from UpgradeNow or
		// UpdateAfterPurchase then change nothing.
		if (!descriptionWindow.activeSelf)
		{
			return;
		}
		if (uPar.premium)
		{
			if ((bool)buyButton)
			{
				((IAP_click_Purchase)buyButton.GetComponent(typeof(IAP_click_Purchase))).sku = IAPSku.prefix + uPar.sku;
				buyButton.SetActive(Player.CanUpgrade((eUpgrade)uid));
			}
			upgradeButton.SetActive(false);
			getGemButton.SetActive(false);
			return;
		}
		if ((bool)buyButton)
		{
			buyButton.SetActive(false);
		}
		// With a price of 2 gems and 1 gem owned, upgrade is hidden and get-gem is shown. Get-gem
		// depends only on gems, not on CanUpgrade.
		upgradeButton.SetActive(Player.CanUpgrade((eUpgrade)uid) && Player.GetGems() >= uPar.UpgradePriceGem());
		getGemButton.SetActive(Player.GetGems() < uPar.UpgradePriceGem());
	}

	public virtual void UpdateDescriptionText()
	{
		if (!descriptionWindow.activeSelf)
		{
			return;
		}
		int val = uPar.GetVal();
		// Prefers a per-level description key and falls back to the "_D" key.
		if (Trl.Has("tUpgrade_" + uid + "_" + val))
		{
			descriptionText.text = Trl.Get("tUpgrade_" + uid + "_" + val) + "\n\n";
		}
		else
		{
			descriptionText.text = Trl.Get("tUpgrade_" + uid + "_D") + "\n\n";
		}
		// The cost is shown only for upgradable non-premium items. Otherwise, if a prerequisite
		// upgrade exists and is below previousVal, the requirement is shown instead.
		if (uPar.CanUpgrade() && !uPar.premium)
		{
			descriptionText.text = descriptionText.text + Trl.Get("tCost") + ":" + Player.GemsText(uPar.UpgradePriceGem()) + "\n";
			if (Player.GetGems() < uPar.UpgradePriceGem())
			{
				descriptionText.text += Trl.Get("tNotEnoughGems");
			}
			if (priceText)
			{
				priceText.text = string.Empty + uPar.UpgradePriceGem();
			}
		}
		else if ((int)uPar.previous > 0 && !uPar.premium)
		{
			UnityEngine.Debug.Log(uPar.id + "  " + uPar.previous);
			if (Player.GetUpgrade(uPar.previous) < uPar.previousVal)
			{
				int previousId = (int)uPar.previous;
				descriptionText.text = descriptionText.text + Trl.Get("tNeedUpgrade") + " " + Trl.GetNoBreaks("tUpgrade_" + previousId) + " " + Trl.Get("tLevel") + " " + uPar.previousVal;
			}
		}
		// Unity's default SendMessage logs an error if no component on the text object handles
		// BreakNow.
		descriptionText.gameObject.SendMessage("BreakNow");
	}

	public virtual void UpdateAfterPurchase(string sku)
	{
		UpdateDescriptionText();
		UpdateDescriptionButtons();
	}

	public virtual void UpgradeNow()
	{
		// The price is read before AddUpgrade, because UpgradePriceGem depends on the current
		// level; reading it afterwards would charge the next level's price.
		Player.AddGems(-Upgrades.GetParam(uid).UpgradePriceGem());
		Player.AddUpgrade((eUpgrade)uid);
		UpdateText();
		UpdateDescriptionText();
		UpdateDescriptionButtons();
	}

	public virtual void ClearAllUpgrades()
	{
		Player.ClearAllUpgrades();
		// Toggling off then on makes components under buttons receive OnDisable and OnEnable, so
		// they can refresh after the reset.
		buttons.SetActive(false);
		buttons.SetActive(true);
	}

	public virtual void Main()
	{
	}
}
