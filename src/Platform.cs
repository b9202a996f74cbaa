/*
 * Static platform flags: the three standalone ones come from the running operating system, and the
 * rest are fixed.
 */
using UnityEngine;

[System.Serializable]
public class Platform
{
	public static bool iOS = false;
	public static bool winStore = false;
	public static bool winStandalone = System.OperatingSystem.IsWindows();
	public static bool macOsStandalone = System.OperatingSystem.IsMacOS();
	public static bool linuxStandalone = System.OperatingSystem.IsLinux();
	public static bool mouseAvailable = true;
	public static bool noIAPshop = false;
}
