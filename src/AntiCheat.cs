/*
 * Sets up the CodeStage anti-cheat library once per run. It configures encrypted prefs, seeds
 * Unity's random generator from the clock and gives each obscured value type a fresh random key.
 * It also reads the config flag that decides whether cheating checks run in multiplayer, and it
 * stops and disposes the speed-hack and obscured-value detectors when multiplayer ends.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
 [System.Serializable]
public class AntiCheat : MonoBehaviour 
{
	[System.NonSerialized]
	protected static bool initialized = false;
	
	[System.NonSerialized]
	protected static bool multiplayerNotCheckCheatingValues = false;

	public static void Initialize()
	{
		
		// The static flag makes repeated calls do nothing.
		if (initialized) return;
		
		initialized = true;

		ObscuredPrefs.preservePlayerPrefs = false;
		ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.None;
		ObscuredPrefs.ForceLockToDeviceInit();

		ObscuredPrefs.SetNewCryptoKey("YOUR_PREFS_CRYPTO_KEY");
		
		// Seed is milliseconds plus seconds and minutes in ms, e.g. 2 min 3 s 250 ms gives 123250.
		Random.seed = System.Convert.ToInt32(System.DateTime.Now.Millisecond + System.DateTime.Now.Second * 1000f + System.DateTime.Now.Minute * 1000f * 60f);
		
		// Each key comes from Random.Range(1000, 100000) cast to that type's key type; strings get
		// a 10-character random key.
		ObscuredBool.SetNewCryptoKey((byte)Random.Range(1000, 100000));
		ObscuredByte.SetNewCryptoKey((byte)Random.Range(1000, 100000));
		ObscuredChar.SetNewCryptoKey((char)Random.Range(1000, 100000));
		ObscuredDecimal.SetNewCryptoKey((long)Random.Range(1000, 100000));
		ObscuredDouble.SetNewCryptoKey((long)Random.Range(1000, 100000));
		ObscuredFloat.SetNewCryptoKey((int)Random.Range(1000, 100000));
		ObscuredInt.SetNewCryptoKey((int)Random.Range(1000, 100000));
		ObscuredLong.SetNewCryptoKey((long)Random.Range(1000, 100000));
		ObscuredQuaternion.SetNewCryptoKey((int)Random.Range(1000, 100000));
		ObscuredSByte.SetNewCryptoKey((sbyte)Random.Range(1000, 100000));
		ObscuredShort.SetNewCryptoKey((short)Random.Range(1000, 100000));
		ObscuredString.SetNewCryptoKey(CloudSave_Utils.GenRandomString(10));
		ObscuredUInt.SetNewCryptoKey((uint)Random.Range(1000, 100000));
		ObscuredULong.SetNewCryptoKey((uint)(uint)Random.Range(1000, 100000));
		ObscuredUShort.SetNewCryptoKey((ushort)Random.Range(1000, 100000));
		ObscuredVector2.SetNewCryptoKey((int)Random.Range(1000, 100000));
		ObscuredVector3.SetNewCryptoKey((int)Random.Range(1000, 100000));
		
		multiplayerNotCheckCheatingValues = GameConfig.GetConfigValueAsBool("MultiplayerNotCheckCheatingValues");
	}
	
	public static void OnStartMultiplayer()
	{
	}
	
	public static void OnEndMultiplayer()
	{
		SpeedHackDetector.StopDetection();
		SpeedHackDetector.Dispose();
		
		ObscuredCheatingDetector.StopDetection();
		ObscuredCheatingDetector.Dispose();
		
	}
	
	
	
	/// <summary>
	/// Returns false when the config flag disables checks, otherwise true except on iOS and macOS
	/// standalone.
	/// </summary>
	public static bool IsCheckMultiplayerCheating()
	{
		if (multiplayerNotCheckCheatingValues) return false;
		return !(Platform.iOS || Platform.macOsStandalone);
	}
	public virtual void Main () {}
}
