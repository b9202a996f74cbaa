/*
 * The prefix that store skus carry before an upgrade's own sku.
 */
using UnityEngine;

[System.Serializable]
public class IAPSku
{
	public const string prefix = "iap.";
}
