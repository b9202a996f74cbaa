/// <summary>
/// Describes one in-app purchase product: its SKU, whether it is consumable, its price text, an
/// optional callback and up to two ints and two strings of free data. Each constructor stores the
/// raw price in priceOrg and a display price cut by GetPlatformPrice, and sets any value it does
/// not take to zero, empty or null.
/// </summary>
[System.Serializable]
public class IAPSkuItem {
	public string sku = string.Empty;
	public bool consumable;
	public string price = string.Empty;
	public string priceOrg = string.Empty;
	/// <summary>
	/// Null unless passed to a constructor that takes a callback.
	/// </summary>
	public Boo.Lang.ICallable purchaseItemCallback;
	public int customValInt1;
	public int customValInt2;
	public string customValStr1 = string.Empty;
	public string customValStr2 = string.Empty;

	public IAPSkuItem (string _sku, bool _consumable, string _price) {
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice(_price);
		purchaseItemCallback = null;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = string.Empty;
		customValStr2 = string.Empty;
	}
	public IAPSkuItem (string _sku, bool _consumable, string _price, Boo.Lang.ICallable _purchaseItemCallback) {
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice(_price);
		purchaseItemCallback = _purchaseItemCallback;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = string.Empty;
		customValStr2 = string.Empty;
	}
	public IAPSkuItem (string _sku, bool _consumable, string _price, Boo.Lang.ICallable _purchaseItemCallback, int _customValInt1) {
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice(_price);
		purchaseItemCallback = _purchaseItemCallback;
		customValInt1 = _customValInt1;
		customValInt2 = 0;
		customValStr1 = string.Empty;
		customValStr2 = string.Empty;
	}
	public IAPSkuItem (string _sku, bool _consumable, string _price, Boo.Lang.ICallable _purchaseItemCallback, string _customValStr1) {
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice(_price);
		purchaseItemCallback = _purchaseItemCallback;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = _customValStr1;
		customValStr2 = string.Empty;
	}
	public IAPSkuItem (string _sku, bool _consumable, string _price, Boo.Lang.ICallable _purchaseItemCallback, int _customValInt1, int _customValInt2, string _customValStr1, string _customValStr2) {
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice(_price);
		purchaseItemCallback = _purchaseItemCallback;
		customValInt1 = _customValInt1;
		customValInt2 = _customValInt2;
		customValStr1 = _customValStr1;
		customValStr2 = _customValStr2;
	}

	/// <summary>
	/// Keeps the text before the first "/", so "1.99/2.99" becomes "1.99". A price with no slash is
	/// returned unchanged, and one starting with "/" yields an empty string.
	/// </summary>
	public static string GetPlatformPrice (string _price) {
		int separator = _price.IndexOf("/");
		return separator >= 0 ? _price.Substring(0, separator) : _price;
	}
}
