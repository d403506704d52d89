/*
 * Wraps each deserialized shop and inventory entry in a typed object. The constructor keeps the
 * XML model and builds the cost at once, while SetCrossReferences runs later, once the whole
 * catalog exists, and fills the parts that need other entries. Each subclass keeps the same XML
 * object under its specific type. Where a subclass holds species weights or a tournament link, it
 * overrides SetCrossReferences and calls the base first, so the unlock conditions are set as well.
 * Until that pass runs, UnlockConditionVariants and the subclass links read as null.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	/// <summary>
	/// An item of the shop and the inventory. Each kind below keeps its own typed XmlModel; the
	/// unlock conditions are resolved in SetCrossReferences.
	/// </summary>
	public abstract class BaseInventoryItem {
		/// <summary>
		/// Same object as each subclass's XmlModel, seen through the shared base type so the common
		/// fields can be read here.
		/// </summary>
		private readonly InventoryItem m_xmlModel;

		protected BaseInventoryItem(InventoryItem xmlModel) {
			m_xmlModel = xmlModel;
			// Cost needs no other catalog entry, so it is built here rather than in
			// SetCrossReferences.
			Cost = new InventoryItemCost(xmlModel.Cost);
		}

		public string ID { get { return m_xmlModel.id; } }

		/// <summary>
		/// Translated on every read, not cached.
		/// </summary>
		public string Title { get { return Localization.Translate(m_xmlModel.Title); } }

		public Asset Image { get { return m_xmlModel.Image; } }

		public InventoryItemCost Cost { get; private set; }

		public UnlockConditionVariants UnlockConditionVariants { get; private set; }

		public virtual void SetCrossReferences() {
			// A missing UnlockConditions element is passed on as null rather than skipped, so this
			// property is set even for items without conditions.
			UnlockConditionVariants = new UnlockConditionVariants(m_xmlModel.UnlockConditions == null ? null : m_xmlModel.UnlockConditions.UnlockCondition);
		}

		public override string ToString() {
			// A Rod with ID x prints as "Rod: x"; the runtime type name is used, so each subclass
			// prints its own kind.
			return GetType().Name + ": " + ID;
		}
	}

	public class Rod : BaseInventoryItem {
		public Rod(InventoryCatalogRod xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogRod XmlModel { get; private set; }
	}

	public class ReelAndLine : BaseInventoryItem {
		public ReelAndLine(InventoryCatalogReelAndLine xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogReelAndLine XmlModel { get; private set; }
	}

	public class Baits : BaseInventoryItem {
		public Baits(InventoryCatalogBaits xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogBaits XmlModel { get; private set; }
		/// <summary>How much more often each species bites on this bait.</summary>
		public FishSpeciesProbabilityWeights FishSpecies { get; private set; }
		/// <summary>
		/// Species weights are built only here, so FishSpecies stays null until the catalog pass
		/// has run.
		/// </summary>
		public override void SetCrossReferences() {
			base.SetCrossReferences();
			FishSpecies = new FishSpeciesProbabilityWeights(XmlModel.FishSpecies);
		}
	}

	public class Lure : BaseInventoryItem {
		public Lure(InventoryCatalogLure xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogLure XmlModel { get; private set; }
		public FishSpeciesProbabilityWeights FishSpecies { get; private set; }
		public override void SetCrossReferences() {
			base.SetCrossReferences();
			FishSpecies = new FishSpeciesProbabilityWeights(XmlModel.FishSpecies);
		}
	}

	public class FishFood : BaseInventoryItem {
		public FishFood(InventoryCatalogFishFood xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogFishFood XmlModel { get; private set; }
		public FishSpeciesProbabilityWeights FishSpecies { get; private set; }
		public override void SetCrossReferences() {
			base.SetCrossReferences();
			FishSpecies = new FishSpeciesProbabilityWeights(XmlModel.FishSpecies);
		}
	}

	public class Cloth : BaseInventoryItem {
		public Cloth(InventoryCatalogCloth xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogCloth XmlModel { get; private set; }
	}

	public class Drink : BaseInventoryItem {
		public Drink(InventoryCatalogDrink xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogDrink XmlModel { get; private set; }
	}

	public class Food : BaseInventoryItem {
		public Food(InventoryCatalogFood xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogFood XmlModel { get; private set; }
	}

	public class FishFinder : BaseInventoryItem {
		public FishFinder(InventoryCatalogFishFinder xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogFishFinder XmlModel { get; private set; }
		public int MaxCharge { get { return XmlModel.MaxCharge; } }
	}

	public class Transport : BaseInventoryItem {
		public Transport(InventoryCatalogTransport xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogTransport XmlModel { get; private set; }
	}

	public class Support : BaseInventoryItem {
		public Support(InventoryCatalogSupport xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogSupport XmlModel { get; private set; }
	}

	public class TournamentInvitation : BaseInventoryItem {
		public TournamentInvitation(InventoryCatalogTournamentInvitation xmlModel) : base(xmlModel) { XmlModel = xmlModel; }
		public InventoryCatalogTournamentInvitation XmlModel { get; private set; }
		public Tournament Tournament { get; private set; }
		public override void SetCrossReferences() {
			base.SetCrossReferences();
			// Reads the tournament through CatalogManager.Shared, so Shared must already be set;
			// without a link the invitation has no tournament (null).
			Tournament = XmlModel.TournamentLink == null ? null : CatalogManager.Shared.TournamentsManager.GetTournament(XmlModel.TournamentLink.id);
		}
	}
}
