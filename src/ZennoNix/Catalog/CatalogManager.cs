/*
 * Loads the catalog XML from Resources, deserializes it into one model tree and builds a manager
 * per section from it. Construction and linking are split into two phases: every manager is first
 * built from the raw model, then Shared is assigned, and only then does SetCrossReferences run,
 * since wrappers resolve links through CatalogManager.Shared during that pass. Initialize must
 * therefore run before any code reads Shared or any manager. Calling it again builds a new
 * instance and replaces Shared, while objects taken from the previous one keep pointing at it.
 */
using System.IO;
using System.Xml.Serialization;
using log4net;
using UnityEngine;

namespace ZennoNix.Catalog {
	/// <summary>
	/// Loads the catalog file and owns one manager per section. Managers are built first and
	/// then, once Shared is set, linked to each other with SetCrossReferences.
	/// </summary>
	public class CatalogManager {
		private static readonly ILog LOG = LogManager.GetLogger(typeof(CatalogManager));

		public static CatalogManager Shared { get; private set; }

		/// <summary>Reads the TextAsset at a Resources path, e.g. "_Catalog/Catalog".</summary>
		public static void Initialize(string path) {
			// Resources.Load returns null for a missing path, and the as-cast gives null when the
			// asset there is not a TextAsset; either way asset.text below would throw if the
			// assert lets execution continue.
			TextAsset asset = UnityEngine.Resources.Load(path) as TextAsset;
			IxleNor.Debug.Assert(asset != null, "Catalog not found: " + path);
			XMLModel.Catalog catalog;
			using (var reader = new StringReader(asset.text)) {
				// XmlSerializer throws InvalidOperationException on text that does not match the
				// model.
				catalog = (XMLModel.Catalog)new XmlSerializer(typeof(XMLModel.Catalog)).Deserialize(reader);
			}
			// Shared is set before linking because BuildingSlot, Building and TournamentInvitation
			// read CatalogManager.Shared inside SetCrossReferences.
			Shared = new CatalogManager(catalog);
			Shared.SetCrossReferences();
			// Runs after linking, so every manager counted here is complete; each GetAll call is
			// used just for its Length.
			LOG.Info(string.Format("Catalog loaded: {0} fish species, {1} fish collections, {2} fishing locations, {3} lakes, {4} buildings, " +
			                       "{5} inventory items, {6} loots, {7} quests, {8} tournaments, {9} sponsors, {10} client types, {11} purchase products",
			                       Shared.FishSpeciesManager.GetAllFishSpecies().Length, Shared.FishSpeciesCollectionManager.GetAllFishSpeciesCollections().Length,
			                       Shared.FishingLocationsManager.GetAllFishingLocations().Length, Shared.PlayerSiteManager.GetAllLakes().Length,
			                       Shared.BuildingManager.GetAllBuildings().Length, Shared.InventoryManager.GetAllItems().Length,
			                       Shared.LootsManager.GetAllLoots().Length, Shared.QuestsCatalogManager.GetAllQuests().Length,
			                       Shared.TournamentsManager.GetAllTournaments().Length, Shared.SponsorsManager.GetAllSponsor().Length,
			                       Shared.ClientTypeManager.GetAllClientTypes().Length, Shared.PurchaseProductsManager.GetAllProducts().Length));
		}

		private CatalogManager(XMLModel.Catalog catalog) {
			// All managers read the same deserialized catalog. The shown constructors avoid
			// Shared, which here is still null or the previous instance, so lookups across
			// sections belong in SetCrossReferences.
			ConstantsManager = new ConstantsManager(catalog);
			InventoryManager = new InventoryManager(catalog);
			FishSpeciesManager = new FishSpeciesManager(catalog);
			FishSpeciesCollectionManager = new FishSpeciesCollectionManager(catalog);
			LootsManager = new LootsManager(catalog);
			LootsCollectionsManager = new LootsCollectionsManager(catalog);
			FishingLocationFeaturesManager = new FishingLocationFeaturesManager(catalog);
			FishingLocationsManager = new FishingLocationsManager(catalog);
			TournamentsManager = new TournamentsManager(catalog);
			BuildingSlotTypesManager = new BuildingSlotTypesManager(catalog);
			PlantSlotTypesManager = new PlantSlotTypesManager(catalog);
			BuildingManager = new BuildingManager(catalog);
			PlayerSiteManager = new PlayerSiteManager(catalog);
			ClientTypeManager = new ClientTypeManager(catalog);
			SponsorsManager = new SponsorsManager(catalog);
			AgesManager = new AgesManager(catalog);
			SexesManager = new SexesManager(catalog);
			CountriesManager = new CountriesManager(catalog);
			QuestsCatalogManager = new QuestsCatalogManager(catalog);
			TutorialManager = new TutorialManager(catalog);
			LotteryPrizesManager = new LotteryPrizesManager(catalog);
			PurchaseProductsManager = new PurchaseProductsManager(catalog);
		}

		/// <summary>Order matters where a wrapper reads another's cross-references.</summary>
		private void SetCrossReferences() {
			// Nine of the twenty-two managers, among them ConstantsManager and both slot type
			// managers, get no pass here. InventoryManager runs first, so a TournamentInvitation
			// gets its Tournament from TournamentsManager before that manager has run its own
			// pass.
			InventoryManager.SetCrossReferences();
			FishSpeciesCollectionManager.SetCrossReferences();
			LootsCollectionsManager.SetCrossReferences();
			FishingLocationFeaturesManager.SetCrossReferences();
			FishingLocationsManager.SetCrossReferences();
			TournamentsManager.SetCrossReferences();
			// Building slot types come from BuildingSlotTypesManager, which gets no pass of its
			// own here and is ready once constructed.
			BuildingManager.SetCrossReferences();
			PlayerSiteManager.SetCrossReferences();
			ClientTypeManager.SetCrossReferences();
			QuestsCatalogManager.SetCrossReferences();
			TutorialManager.SetCrossReferences();
			LotteryPrizesManager.SetCrossReferences();
			PurchaseProductsManager.SetCrossReferences();
		}

		public ConstantsManager ConstantsManager { get; private set; }
		public InventoryManager InventoryManager { get; private set; }
		public FishSpeciesManager FishSpeciesManager { get; private set; }
		public FishSpeciesCollectionManager FishSpeciesCollectionManager { get; private set; }
		public LootsManager LootsManager { get; private set; }
		public LootsCollectionsManager LootsCollectionsManager { get; private set; }
		public FishingLocationFeaturesManager FishingLocationFeaturesManager { get; private set; }
		public FishingLocationsManager FishingLocationsManager { get; private set; }
		public TournamentsManager TournamentsManager { get; private set; }
		public BuildingSlotTypesManager BuildingSlotTypesManager { get; private set; }
		public PlantSlotTypesManager PlantSlotTypesManager { get; private set; }
		public BuildingManager BuildingManager { get; private set; }
		public PlayerSiteManager PlayerSiteManager { get; private set; }
		public ClientTypeManager ClientTypeManager { get; private set; }
		public SponsorsManager SponsorsManager { get; private set; }
		public AgesManager AgesManager { get; private set; }
		public SexesManager SexesManager { get; private set; }
		public CountriesManager CountriesManager { get; private set; }
		public QuestsCatalogManager QuestsCatalogManager { get; private set; }
		public TutorialManager TutorialManager { get; private set; }
		public LotteryPrizesManager LotteryPrizesManager { get; private set; }
		public PurchaseProductsManager PurchaseProductsManager { get; private set; }
	}
}
