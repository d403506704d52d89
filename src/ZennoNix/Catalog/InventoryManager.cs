/*
 * Gathers every kind of item from the inventory section into one list, ordered by the kind order
 * of the constructor and by catalog order within a kind, and indexes that list by ID. Typed
 * getters reuse the untyped lookup and assert the item's kind. Items resolve their own links in
 * SetCrossReferences, which runs over the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>Every shop/inventory item of every kind, in catalog order and by id.</summary>
	public class InventoryManager {
		private readonly List<BaseInventoryItem> m_items = new List<BaseInventoryItem>();
		private readonly Dictionary<string, BaseInventoryItem> m_itemsMap;

		public InventoryManager(XMLModel.Catalog catalog) {
			// A missing inventory section is replaced by an empty one, and Add skips any kind
			// whose array is null.
			XMLModel.InventoryCatalog xml = catalog.InventoryCatalog ?? new XMLModel.InventoryCatalog();
			Add(xml.Rod, item => new Rod(item));
			Add(xml.ReelAndLine, item => new ReelAndLine(item));
			Add(xml.Baits, item => new Baits(item));
			Add(xml.Lure, item => new Lure(item));
			Add(xml.FishFood, item => new FishFood(item));
			Add(xml.Cloth, item => new Cloth(item));
			Add(xml.Drink, item => new Drink(item));
			Add(xml.Food, item => new Food(item));
			Add(xml.FishFinder, item => new FishFinder(item));
			Add(xml.Transport, item => new Transport(item));
			Add(xml.Support, item => new Support(item));
			Add(xml.TournamentInvitation, item => new TournamentInvitation(item));
			// All kinds share one id space, so a Rod and a Lure with the same ID make ToDictionary
			// throw ArgumentException.
			m_itemsMap = m_items.ToDictionary(item => item.ID);
		}

		private void Add<TXml>(TXml[] xmlItems, Func<TXml, BaseInventoryItem> create) {
			if (xmlItems != null) {
				m_items.AddRange(xmlItems.Select(create));
			}
		}

		public void SetCrossReferences() {
			m_items.ForEach(item => item.SetCrossReferences());
		}

		public BaseInventoryItem GetItem(string id) {
			IxleNor.Debug.Assert(m_itemsMap.ContainsKey(id), "Collection of [BaseInventoryItem] must contain requested object with ID: '" + id + "'");
			return m_itemsMap[id];
		}

		private T GetItem<T>(string id) where T : BaseInventoryItem {
			// The as cast yields null for an item of another kind, which the assertion then
			// reports; an unknown id already fails inside the untyped GetItem.
			T item = GetItem(id) as T;
			IxleNor.Debug.Assert(item != null, "Item '" + id + "' is not of kind " + typeof(T).Name);
			return item;
		}

		public BaseInventoryItem[] GetAllItems() {
			return m_items.ToArray();
		}

		public Rod GetRod(string id) { return GetItem<Rod>(id); }

		public ReelAndLine GetReelAndLine(string id) { return GetItem<ReelAndLine>(id); }

		public Baits GetBaits(string id) { return GetItem<Baits>(id); }

		public Lure GetLure(string id) { return GetItem<Lure>(id); }

		public FishFood GetFishFood(string id) { return GetItem<FishFood>(id); }

		public TournamentInvitation GetTournamentInvitation(string id) { return GetItem<TournamentInvitation>(id); }

		public TournamentInvitation[] GetAllTournamentInvitations() {
			// OfType scans the whole list on each call and keeps catalog order.
			return m_items.OfType<TournamentInvitation>().ToArray();
		}
	}
}
