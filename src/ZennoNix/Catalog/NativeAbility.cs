/*
 * Generic holder for one ability value, set in the constructor and read-only afterwards.
 */
namespace ZennoNix.Catalog
{
	public class NativeAbility<T>
	{
		public NativeAbility(T value)
		{
			Value = value;
		}
		
		public T Value { get; private set; }
	}
}
