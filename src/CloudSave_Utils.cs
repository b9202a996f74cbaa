/*
 * Builds a string of the given length, each character drawn at random from the 62 letters and
 * digits.
 */
using UnityEngine;

[System.Serializable]
public class CloudSave_Utils
{
	const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string GenRandomString(int length)
	{
		System.Random r = new System.Random();
		char[] s = new char[length];
		for (int i = 0; i < length; i++) s[i] = chars[r.Next(chars.Length)];
		return new string(s);
	}
}
