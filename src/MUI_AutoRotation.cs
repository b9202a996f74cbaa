/*
 * Persists across scene loads and turns the screen to follow the device when its physical
 * orientation changes. It only turns into orientations whose flag is set, which by default are
 * both landscape ones. Face up, face down and unknown orientations leave the screen as it is.
 */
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
		// Compares with the last seen device orientation, so a disallowed orientation is handled
		// once, not every frame.
		if (orientation != Input.deviceOrientation) AdjustOrientation();
	}

	public virtual void AdjustOrientation()
	{
		orientation = Input.deviceOrientation;
		if (orientation == DeviceOrientation.LandscapeLeft) {
			// Screen.orientation is written only when it differs from the target.
			if (landscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (orientation == DeviceOrientation.LandscapeRight) {
			if (landscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
		} else if (orientation == DeviceOrientation.Portrait) {
			if (portrait && Screen.orientation != ScreenOrientation.Portrait) Screen.orientation = ScreenOrientation.Portrait;
		} else if (orientation == DeviceOrientation.PortraitUpsideDown) if (portraitUpsideDown && Screen.orientation != ScreenOrientation.PortraitUpsideDown) Screen.orientation = ScreenOrientation.PortraitUpsideDown;
	}

	public virtual void Main()
	{
	}
}
