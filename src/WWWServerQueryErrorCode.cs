using UnityEngine;

/// <summary>
/// The first two codes concern cloud save state, and the last concerns the connection itself.
/// </summary>
[System.Serializable]
public enum WWWServerQueryErrorCode
{
	CloudSaveNotInitialized,  // cloudsave not initialized at current session
	CloudSaveNotLoggedIn,
	ErrorConnectingServer,  // can't connect server (no internet connection at all or server is down)
}
