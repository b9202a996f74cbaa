// Stand-in for SELib's EncodedInt: an int kept XOR-encoded in memory with a fresh random key on each set.
namespace SELib {
	public struct EncodedInt {
		int key, encoded;

		public static implicit operator EncodedInt(int v) { var e = new EncodedInt(); e.setValue(v); return e; }
		public int getValue() => encoded ^ key;
		public void setValue(int v) { key = System.Random.Shared.Next(1, int.MaxValue); encoded = v ^ key; }
	}
}
