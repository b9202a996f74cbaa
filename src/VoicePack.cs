using UnityEngine;

[System.Serializable]
public class VoicePack : MonoBehaviour
{
	/// <summary>
	/// Matched against Unit.voiceProfileNum. Only the first pack with a given ID is ever used.
	/// </summary>
	public int ID;
	public AudioClip[] select; // Select unit
	public AudioClip[] selectEnemy; // Select unit
	public AudioClip[] move; // Select location
	public AudioClip[] dead;
	public AudioClip[] hit; // Called when attack others
	public AudioClip[] hitBack; // Called when attack others
	public AudioClip[] hitWeak; // Called when attack others
	public AudioClip[] attack; // Called when hit
	
	void Main ()
	{
	}
}
