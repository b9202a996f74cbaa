using UnityEngine;

// A buy button: asks the store for its sku.
[System.Serializable]
public class IAP_click_Purchase : MonoBehaviour
{
	public string sku = string.Empty;

	public virtual void Click()
	{
		IAPManager.Purchase(sku);
	}
}
