/*
 * Marker type with no data; only its ToString is defined.
 */
namespace ZennoNix.Catalog
{
	public class LootCollectionUnlock
	{
		public override string ToString()
		{
			return "LootCollectionUnlock";
		}
	}
}
