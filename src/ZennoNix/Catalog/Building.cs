/*
 * Wraps each building entry of the catalog and its manager. BuildingManager builds all buildings
 * and an id index from the XML at construction. Its SetCrossReferences then lets each building
 * resolve its unlock conditions, the slot types it may stand on and its ability objects.
 * Abilities, BuildingSlotTypes and UnlockConditionVariants stay null until that pass, so
 * GetAbility and ToString need it to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>
	/// A building of the player's site. Abilities holds one object per feature it gives
	/// (CoinsIncome, BaitGeneration, FishBreedingUnlock, LootCollectionUnlock, RecordsUnlock,
	/// MaximumClientsBonus, MaximumEnergyBonus).
	/// </summary>
	public class Building {
		public Building(XMLModel.BuildingsCatalogBuilding xmlModel) {
			XmlModel = xmlModel;
			Cost = new InventoryItemCost(xmlModel.Cost);
		}

		public XMLModel.BuildingsCatalogBuilding XmlModel { get; private set; }

		public InventoryItemCost Cost { get; private set; }

		public UnlockConditionVariants UnlockConditionVariants { get; private set; }

		/// <summary>The kinds of slot the building may stand on.</summary>
		public BuildingSlotType[] BuildingSlotTypes { get; private set; }

		public object[] Abilities { get; private set; }

		public T GetAbility<T>() where T : class {
			// Returns the first ability of type T, or null when the building has none; each kind
			// is added at most once, so there is no second one to miss.
			return Abilities.OfType<T>().FirstOrDefault();
		}

		public void SetCrossReferences() {
			UnlockConditionVariants = new UnlockConditionVariants(XmlModel.UnlockConditions == null ? null : XmlModel.UnlockConditions.UnlockCondition);
			// A missing list gives an empty array; each link id is looked up through
			// CatalogManager.Shared.
			BuildingSlotTypes = Array.ConvertAll(XmlModel.BuildingSlotTypes ?? new XMLModel.CatalogLink[0],
				item => CatalogManager.Shared.BuildingSlotTypesManager.GetSlotType(item.id));
			var abilities = new List<object>();
			if (XmlModel.CoinsIncome != null) {
				abilities.Add(new CoinsIncome(XmlModel.CoinsIncome));
			}
			if (XmlModel.BaitGeneration != null) {
				abilities.Add(new BaitGeneration(XmlModel.BaitGeneration));
			}
			if (XmlModel.FishBreedingUnlock != null) {
				abilities.Add(new FishBreedingUnlock(XmlModel.FishBreedingUnlock));
			}
			if (XmlModel.LootCollectionUnlock != null) {
				abilities.Add(new LootCollectionUnlock());
			}
			if (XmlModel.RecordsUnlock != null) {
				abilities.Add(new RecordsUnlock(XmlModel.RecordsUnlock));
			}
			// For the two bonuses, zero means absent: a building with CoinsIncome and
			// MaximumEnergyBonus 5 gets [CoinsIncome, MaximumEnergyBonus(5)], always in this
			// order.
			if (XmlModel.MaximumClientsBonus != 0) {
				abilities.Add(new MaximumClientsBonus(XmlModel.MaximumClientsBonus));
			}
			if (XmlModel.MaximumEnergyBonus != 0) {
				abilities.Add(new MaximumEnergyBonus(XmlModel.MaximumEnergyBonus));
			}
			Abilities = abilities.ToArray();
		}

		public override string ToString() {
			return XmlModel.id + " [" + string.Join(", ", Abilities.Select(item => item.ToString()).ToArray()) + "]";
		}
	}

	public class BuildingManager {
		private readonly List<Building> m_buildings;
		private readonly Dictionary<string, Building> m_buildingsMap;

		public BuildingManager(XMLModel.Catalog catalog) {
			m_buildings = (catalog.BuildingsCatalog ?? new XMLModel.BuildingsCatalogBuilding[0]).Select(item => new Building(item)).ToList();
			// ToDictionary throws ArgumentException if two buildings share an id.
			m_buildingsMap = m_buildings.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_buildings.ForEach(item => item.SetCrossReferences());
		}

		public Building GetBuilding(string id) {
			IxleNor.Debug.Assert(m_buildingsMap.ContainsKey(id), "Collection of [Building] must contain requested object with ID: '" + id + "'");
			// An unknown id makes this indexer throw KeyNotFoundException if execution gets past
			// the assert.
			return m_buildingsMap[id];
		}

		public Building[] GetAllBuildings() {
			return m_buildings.ToArray();
		}
	}
}
