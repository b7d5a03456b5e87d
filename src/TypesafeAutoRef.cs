/*
 * Wraps an object in AutoRef and hands it back typed as T.
 */
namespace Agilent.B1500.InterOpModels
{
	public class TypesafeAutoRef<T> : AutoRef
	{
		public TypesafeAutoRef(T obj) : base(obj) {}
		public new T Obj { get {return (T)base.Obj;} }
	}
}
