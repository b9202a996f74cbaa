using System;
using UnityEngine;

[Serializable]
public class MUI_AutoRotation : MonoBehaviour
{
	private DeviceOrientation orientation;

	public bool landscapeRight;

	public bool landscapeLeft;

	public bool portrait;

	public bool portraitUpsideDown;

	public MUI_AutoRotation()
	{
		landscapeRight = true;
		landscapeLeft = true;
	}

	public virtual void Start()
	{
		DontDestroyOnLoad(gameObject);
		AdjustOrientation();
	}

	public virtual void Update()
	{
		if (orientation != Input.deviceOrientation) AdjustOrientation();
	}

	public virtual void AdjustOrientation()
	{
		orientation = Input.deviceOrientation;
		DeviceOrientation deviceOrientation = orientation;
		if (deviceOrientation == DeviceOrientation.LandscapeLeft) {
			if (landscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (deviceOrientation == DeviceOrientation.LandscapeRight) {
			if (landscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
		} else if (deviceOrientation == DeviceOrientation.Portrait) {
			if (portrait && Screen.orientation != ScreenOrientation.Portrait) Screen.orientation = ScreenOrientation.Portrait;
		} else if (deviceOrientation == DeviceOrientation.PortraitUpsideDown) if (portraitUpsideDown && Screen.orientation != ScreenOrientation.PortraitUpsideDown) Screen.orientation = ScreenOrientation.PortraitUpsideDown;
	}

	public virtual void Main()
	{
	}
}
