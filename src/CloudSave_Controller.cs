// Stand-in for the cloud save controller: the cloud server is not here; the session is never logged in, so nothing is ever sent.
using UnityEngine;

[System.Serializable]
public class CloudSave_Controller
{
	public static CloudSave_Controller Instance = new CloudSave_Controller();

	public static void ResetLastSendTime()
	{
	}

	public void TrySendChangedLocalSave()
	{
	}

	public void TrySendDeletedSave()
	{
	}
}
