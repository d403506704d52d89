/*
 * Integer ability holding a maximum-clients bonus value, set once in the constructor.
 */
namespace ZennoNix.Catalog
{
	public class MaximumClientsBonus : NativeAbility<int>
	{
		public MaximumClientsBonus(int value) : base( value )
		{}
		
		public override string ToString()
		{
			return "MaximumClientsBonus: " + Value;
		}
	}
}
