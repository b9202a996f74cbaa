using UnityEngine;

/// <summary>
/// Trigger for check is application installed,
/// have valid result only on real device.
/// You can set bundle ID and have result in resultCallback.
/// After you get result this script destroyed.
/// </summary>
[System.Serializable]
public class CheckAppInstalled : MonoBehaviour {
	public string bundleID;
	public string customParam;
	[System.NonSerialized]
	[HideInInspector]
	public bool isInstalled;
	[System.NonSerialized]
	[HideInInspector]
	public Boo.Lang.ICallable resultCallback;

	public CheckAppInstalled () {
		bundleID = string.Empty;
		customParam = string.Empty;
	}

	public virtual void Start () {
		isInstalled = false;
		// If any Java call throws, for example off Android, launchIntent stays null and the result
		// is false.
		AndroidJavaObject launchIntent = null;
		try {
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			// Android returns null when the package is absent or has no launcher activity.
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		} catch (System.Exception) {
		}
		if (launchIntent != null) isInstalled = true;
		// The callback gets this component before it is destroyed, so it can still read
		// isInstalled and customParam.
		if (resultCallback != null) resultCallback.Call(new object[] { this });
		Destroy(gameObject);
	}
}
