/*
 * Describes one lake: its slots (through BaseMap), buying cost, unlock conditions, fish species,
 * loot weights, species collections and fishing location. It is built in two phases. The
 * constructor reads only the lake's own XML, so only XmlModel and Cost are set at first.
 * SetCrossReferences resolves links into other catalog managers and must run after those managers
 * exist. It then groups the lake's unrestricted species by the collection that owns them, checking
 * each group against the full collection.
 */
using System;
using System.Linq;
using ZennoNix.Catalog.XMLModel;
using IxleNor;

namespace ZennoNix.Catalog {
	public class Lake : BaseMap {
		public Lake(XMLModel.Lake xmlModel) : base(xmlModel.BuildingSlots, xmlModel.PlantSlots) {
			XmlModel = xmlModel;
			Cost = new InventoryItemCost(XmlModel.BuyingCost.Cost);
		}

		public XMLModel.Lake XmlModel { get; private set; }

		public InventoryItemCost Cost { get; private set; }

		public UnlockConditionVariants UnlockConditionVariants { get; private set; }

		public FishSpeciesEntry[] FishSpecies { get; private set; }

		public LootCollectionProbabilityWeights LootCollectionProbabilities { get; private set; }

		public FishCollectionEntry[] FishCollections { get; private set; }

		public FishingLocation FishingLocation { get; private set; }

		public override void SetCrossReferences() {
			// Lets BaseMap resolve its own slot references before the lake-specific links are
			// built.
			base.SetCrossReferences();
			
			UnlockConditionVariants = new UnlockConditionVariants(XmlModel.UnlockConditions.UnlockCondition);
			// FishSpecies must be filled before GenerateLakeCollections runs, because that method
			// reads lakeInfo.FishSpecies.
			FishSpecies = Array.ConvertAll(XmlModel.FishSpeciesList.FishSpeciesEntry,
			                               item => new FishSpeciesEntry(item));
			LootCollectionProbabilities = new LootCollectionProbabilityWeights(XmlModel.LootsCollectionsList);
			FishCollections = GenerateLakeCollections(this);
			FishingLocation = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation(XmlModel.FishingLocationLink.id);
		}

		private static FishCollectionEntry[] GenerateLakeCollections(Lake lakeInfo) {
			// Builds a reverse index from each species to its collection across every collection
			// in the catalog; a species listed twice asserts, and the indexer then keeps the later
			// collection.
			var fishesToCollections = new System.Collections.Generic.Dictionary<FishSpecies, FishSpeciesCollection>();
			foreach (FishSpeciesCollection item in CatalogManager.Shared.FishSpeciesCollectionManager.GetAllFishSpeciesCollections()) {
				foreach (FishSpecies fish in item.FishSpecies) {
					IxleNor.Debug.Assert(!fishesToCollections.ContainsKey(fish), "Duplicate collection for fish specie",
					                        "specie: {0}, collection: {1}", fish, item);
					fishesToCollections[fish] = item;
				}
			}

			var result = new System.Collections.Generic.List<FishCollectionEntry>();
			var entriesByCollection = new System.Collections.Generic.Dictionary<FishSpeciesCollection, FishCollectionEntry>();
			foreach (FishSpeciesEntry fish in lakeInfo.FishSpecies) {
				// Restricted species are left out of every collection group, so they never count
				// toward a collection's size.
				if (fish.XmlModel.Restricted) {
					continue;
				}
				
				FishSpeciesCollection collection = null;
				// A species that no collection owns asserts and is then skipped rather than
				// stopping the grouping.
				if (!fishesToCollections.TryGetValue(fish.FishSpecies, out collection)) {
					IxleNor.Debug.Assert(false, "Fish in lake is not present in any collection", "lake: {0} fish: {1}", lakeInfo.XmlModel.Name, fish);
					continue;
				}

				FishCollectionEntry entry;
				// result keeps the order and entriesByCollection gives lookup by collection, so each
				// collection gets one entry.
				if (!entriesByCollection.TryGetValue(collection, out entry)) {
					entry = new FishCollectionEntry(collection);
					result.Add(entry);
					entriesByCollection[collection] = entry;
				}
				
				entry.Species.Add(fish);
			}

			foreach (FishCollectionEntry item in result) {
				// Each collection that appears in the lake must have all its species present and
				// unrestricted; for example, a three-species collection with one restricted
				// species yields a count of 2 against 3 and asserts.
				IxleNor.Debug.Assert(item.Collection.FishSpecies.Length == item.Species.Count, "Lake contains invalid amount of fishes of collection.",
				                    "Lake: {0} \nCollection: {1} \nExpected: {2}. Actual: {3}", lakeInfo.XmlModel.Name, item.Collection,
				                    item.Collection.FishSpecies.Length, item.Species.Count);	
				// A second check caps any group at four species.
				IxleNor.Debug.Assert(item.Species.Count <= 4, "Maximum of 4 fish in collection allowed", "lake: {0} collection: {1}", lakeInfo.XmlModel.Name, item.Collection);
			}
			return result.ToArray();
		}

		public override string ToString() {
			string result = XmlModel.id + "\n\t" + base.ToString()
			                + "\n\tInventoryItemCost: " + Cost
			                + "\n\tUnlockConditionVariants: " + UnlockConditionVariants
			                + "\n\tFishSpecies: ";
			result += "\nLootCollectionProbabilities: " + LootCollectionProbabilities;
			return FishSpecies.Aggregate(result, (current, item) => current + ("\n\t\t" + item));
		}
	}
}
