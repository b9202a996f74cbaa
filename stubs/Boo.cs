// Stand-in for Boo's runtime (Boo.Lang, Boo.Lang.Runtime): the callable interface and the dynamic helpers compiled UnityScript calls.
using System;
using System.Globalization;

namespace Boo.Lang {
	public interface ICallable { object Call(object[] args); }
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		// UnityScript's "+" with a string operand: concatenation of both values' texts
		public static string op_Addition(object a, object b) => Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);

		public static object Coerce(object value, Type toType) =>
			value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
	}
}
