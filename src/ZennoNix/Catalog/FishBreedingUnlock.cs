/*
 * Copies three XML flags for fish breeding: whether fish may be stored, bred or removed; ToString
 * lists all three.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class FishBreedingUnlock
	{
		public FishBreedingUnlock(BuildingFishBreedingUnlock xmlModel)
		{
			AllowToStore = xmlModel.AllowToStore;
			AllowToBreed = xmlModel.AllowToBreed;
			AllowToRemove = xmlModel.AllowToRemove;
		}
		
		public bool AllowToStore { get; private set; }
		public bool AllowToBreed { get; private set; }
		public bool AllowToRemove { get; private set; }
		
		public override string ToString()
		{
			return "AllowToStore: " + AllowToStore + "/AllowToBreed: " + AllowToBreed + "/AllowToRemove: " + AllowToRemove;
		}
	}
}
