/*
 * Groups the species of one lake that belong to one fish species collection, pairing the
 * collection with the lake's matching FishSpeciesEntry objects.
 */
using System.Collections.Generic;

namespace ZennoNix.Catalog {
	public class FishCollectionEntry {
		public FishCollectionEntry(FishSpeciesCollection collection) {
			Collection = collection;
			// Starts empty, and Lake.GenerateLakeCollections appends species to it, one per
			// matching lake fish.
			Species = new List<FishSpeciesEntry>();
		}

		public FishSpeciesCollection Collection { get; private set; }

		public List<FishSpeciesEntry> Species { get; private set; }

		public override string ToString() {
			return string.Format("[FishCollectionEntry: Collection={0}, Species={1}]", Collection, Species);
		}
	}
}
