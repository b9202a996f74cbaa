// Stand-in for UnityScript's runtime (UnityScript.Lang): the dynamic Array and the for-in helpers.
using System.Collections;

namespace UnityScript.Lang {
	public class Array : ArrayList {
		public int length => Count;
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object collection) => ((IEnumerable)collection).GetEnumerator();
		// writes a changed loop value back into the collection; the callers iterate Transforms (references), so there is nothing to write back
		public static void Update(IEnumerator e, object newValue) {}
	}
}
