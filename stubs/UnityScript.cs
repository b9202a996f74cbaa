// Stand-in for UnityScript's runtime (UnityScript.Lang): the dynamic Array.
using System.Collections;

namespace UnityScript.Lang {
	public class Array : ArrayList {
		public int length => Count;
	}
}
