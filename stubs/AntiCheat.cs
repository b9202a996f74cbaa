// Stand-in for the Anti-Cheat Toolkit asset (CodeStage.AntiCheat): ObscuredPrefs (PlayerPrefs with keys and values XOR-encrypted by the crypto key, in Base64), the Obscured types' crypto keys, and detectors (nothing cheats here, so they never detect).
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public static class ObscuredPrefs {
		public enum DeviceLockLevel { None }
		/// <summary>
		/// This is unused here: GetString ignores a plain PlayerPrefs value under the same key,
		/// which the toolkit converts to encrypted form, deleting the plain one unless this is set.
		/// </summary>
		public static bool preservePlayerPrefs;
		public static DeviceLockLevel lockToDevice;
		static string cryptoKey = "e806f6";

		/// <summary>
		/// This does nothing, and None is the only lock level, so saves never depend on the device;
		/// the toolkit can lock them to it.
		/// </summary>
		public static void ForceLockToDeviceInit() {}
		public static void SetNewCryptoKey(string newKey) { cryptoKey = newKey; }

		static byte[] Xor(byte[] data, string key) {
			byte[] k = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < data.Length; i++) data[i] ^= k[i % k.Length];
			return data;
		}
		static string Encrypt(string s, string key) => Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(s), key));
		static string Decrypt(string s, string key) => Encoding.UTF8.GetString(Xor(Convert.FromBase64String(s), key));
		static string PrefsKey(string key) => Encrypt(key, cryptoKey);

		public static bool HasKey(string key) => PlayerPrefs.HasKey(PrefsKey(key));
		public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(PrefsKey(key));
		public static void Save() => PlayerPrefs.Save();
		public static void SetString(string key, string value) => PlayerPrefs.SetString(PrefsKey(key), Encrypt(value, key + cryptoKey));
		public static string GetString(string key, string defaultValue = "") =>
			HasKey(key) ? Decrypt(PlayerPrefs.GetString(PrefsKey(key)), key + cryptoKey) : defaultValue;
	}

	// each Obscured type keeps its own crypto key (S only separates the static storage per type)
	public abstract class ObscuredKey<S, K> {
		public static K cryptoKey;
		public static void SetNewCryptoKey(K newKey) { cryptoKey = newKey; }
	}
	public sealed class ObscuredBool : ObscuredKey<ObscuredBool, byte> {}
	public sealed class ObscuredByte : ObscuredKey<ObscuredByte, byte> {}
	public sealed class ObscuredChar : ObscuredKey<ObscuredChar, char> {}
	public sealed class ObscuredDecimal : ObscuredKey<ObscuredDecimal, long> {}
	public sealed class ObscuredDouble : ObscuredKey<ObscuredDouble, long> {}
	public sealed class ObscuredFloat : ObscuredKey<ObscuredFloat, int> {}
	public sealed class ObscuredInt : ObscuredKey<ObscuredInt, int> {}
	public sealed class ObscuredLong : ObscuredKey<ObscuredLong, long> {}
	public sealed class ObscuredQuaternion : ObscuredKey<ObscuredQuaternion, int> {}
	public sealed class ObscuredSByte : ObscuredKey<ObscuredSByte, sbyte> {}
	public sealed class ObscuredShort : ObscuredKey<ObscuredShort, short> {}
	public sealed class ObscuredString : ObscuredKey<ObscuredString, string> {}
	public sealed class ObscuredUInt : ObscuredKey<ObscuredUInt, uint> {}
	public sealed class ObscuredULong : ObscuredKey<ObscuredULong, ulong> {}
	public sealed class ObscuredUShort : ObscuredKey<ObscuredUShort, ushort> {}
	public sealed class ObscuredVector2 : ObscuredKey<ObscuredVector2, int> {}
	public sealed class ObscuredVector3 : ObscuredKey<ObscuredVector3, int> {}
}

namespace CodeStage.AntiCheat.Detectors {
	// detection is never started here, so stopping and disposing have nothing to release
	public static class SpeedHackDetector {
		public static void StopDetection() {}
		public static void Dispose() {}
	}
	public static class ObscuredCheatingDetector {
		public static void StopDetection() {}
		public static void Dispose() {}
	}
}
