/*
 * Integer ability holding a maximum-energy bonus value, set once in the constructor.
 */
namespace ZennoNix.Catalog
{
	public class MaximumEnergyBonus : NativeAbility<int>
	{
		public MaximumEnergyBonus(int value) : base( value )
		{}
		
		public override string ToString()
		{
			return "MaximumEnergyBonus: " + Value;
		}
	}
}
