// Stand-in for the cloud save user session: the cloud server is not here, so no one is ever logged in.
using UnityEngine;

[System.Serializable]
public class CloudSave_UserSession
{
	public static uint logged_account_id = 0;

	public static bool IsLoggedIn()
	{
		return logged_account_id != 0;
	}
}
