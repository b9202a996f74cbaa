// Stand-in for the cloud save service's game interface: the cloud server is not here.
using UnityEngine;

[System.Serializable]
public class CloudSave_GameInterface
{
	public enum CompareSaveResult
	{
		NO_MISIGHTFUL_DIFFRENCE,
		LOCAL_IS_AHEAD_CLOUD,
		LOCAL_IS_BEHIND_CLOUD,
		DIFFERENT_USERS,
	}
}
