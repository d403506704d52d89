/*
 * A mutable holder of two public fields, First and Second.
 */
namespace IxleNor.Common.Defenition
{
	public class Pair<TFirst, TSecond>
	{
		public TFirst First;
		public TSecond Second;
	}
}
