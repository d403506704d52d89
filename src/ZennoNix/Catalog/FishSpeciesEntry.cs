/*
 * Wraps one lake species entry from XML, resolving its species link through the catalog and
 * exposing the start amount and the restricted flag.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class FishSpeciesEntry {
		public FishSpeciesEntry(LakeFishSpeciesListFishSpeciesEntry fishSpeciesEntry) {
			XmlModel = fishSpeciesEntry;
			// The lookup goes through CatalogManager.Shared, so the fish species manager must
			// already be loaded when a lake builds these entries.
			FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(XmlModel.FishSpeciesLink.id);
			StartAmount = XmlModel.StartAmount;
		}

		public FishSpecies FishSpecies { get; private set; }

		public LakeFishSpeciesListFishSpeciesEntry XmlModel { get; private set; }

		public FishSpeciesAmount StartAmount { get; private set; }

		public override string ToString() {
			return "FishSpeciesEntry:\n\t" + FishSpecies
			       + "\n\tRestricted: " + XmlModel.Restricted
			       + "\n\tStartAmount: " + StartAmount;
		}
	}
}
