/*
 * Lists four screen sizes, each with a width, height and screenshot name, plus a static index into
 * them that every user shares.
 */
using UnityEngine;

[System.Serializable]
public class MUI_setup_Scaler : MonoBehaviour
{
	[System.Serializable]
	public class TestResolution
	{
		public int width;
		public int height;
		public string screenshotName;

		public TestResolution(int w, int h, string n)
		{
			width = w;
			height = h;
			screenshotName = n;
		}
	}

	[System.NonSerialized]
	public static TestResolution[] testResolutions = new TestResolution[] {
		new TestResolution(1280, 720, "1280x720"),
		new TestResolution(1920, 1080, "1920x1080"),
		new TestResolution(1024, 768, "1024x768"),
		new TestResolution(2048, 1536, "2048x1536"),
	};

	[System.NonSerialized]
	public static int currTestResolutionsIndex = -1;
}
