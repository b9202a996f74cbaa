// Stand-in for Boo's runtime (Boo.Lang): the callable interface.
namespace Boo.Lang {
	public interface ICallable { object Call(object[] args); }
}

