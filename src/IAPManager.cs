// Stand-in for the store's billing (not here): every purchase answers unpaid, there is no free bonus item and nothing to restore.
// Only a test's own call of CompletePurchase delivers a purchase.
using UnityEngine;

[System.Serializable]
public class IAPManager : MonoBehaviour
{
	[System.NonSerialized]
	static IAPManager inst;

	public static IAPManager Instance()
	{
		if (!inst)
		{
			GameObject go = new GameObject("IAPManager");
			DontDestroyOnLoad(go);
			inst = go.AddComponent<IAPManager>();
		}
		return inst;
	}

	public virtual bool CanShowManualRestoreButton()
	{
		return false;
	}

	public virtual void OnManualRestore()
	{
	}

	public static bool HaveFreeBonusItem()
	{
		return false;
	}

	public static string GetFreeBonusItemSku()
	{
		return string.Empty;
	}

	public static int GetFreeBonusItemId()
	{
		return -1;
	}

	public static string GetSkuForTrl(string sku)
	{
		return sku.StartsWith(IAPSku.prefix) ? sku.Substring(IAPSku.prefix.Length) : sku;
	}

	public static void Purchase(string sku)
	{
		Debug.Log("IAP: " + sku + " not paid (no billing here)");
	}

	// a purchase the store delivered: the premium upgrade of that sku
	public static void CompletePurchase(string sku)
	{
		Upgrades.Init();
		foreach (UParam p in Upgrades.up)
		{
			if (!p || !p.premium || IAPSku.prefix + p.sku != sku) continue;
			Player.AddUpgrade(p.id);
			foreach (UI_Upgrades u in FindObjectsOfType(typeof(UI_Upgrades))) u.UpdateAfterPurchase(sku);
		}
	}
}
