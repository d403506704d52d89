/*
 * Wraps a raw inventory record (JMItem) in a typed item object and builds such records. A new item
 * gets a fresh uid and its starting amount or charge in NewRaw, which both the typed constructor
 * and Create go through. CreateFromRaw picks the subclass by looking the raw id up in the catalog.
 * BaseItemType is looked up again on each read, so the raw id is the only link between an item and
 * its catalog entry.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned inventory item: the catalog item it is (BaseItemType) and its raw state (ItemRaw).
	/// </summary>
	public abstract class UPBaseItem : IUPIdentifiable
	{
		protected UPBaseItem(BaseInventoryItem type)
		{
			ItemRaw = NewRaw(type);
		}

		protected UPBaseItem(JMItem raw)
		{
			ItemRaw = raw;
		}

		public JMItem ItemRaw { get; private set; }

		public BaseInventoryItem BaseItemType { get { return UPCatalogRefs.Get<BaseInventoryItem>(ItemRaw.id); } }

		public string Identifier { get { return ItemRaw.uid; } }

		/// <summary>
		/// A new item of the catalog item's kind, with the kind's starting state (a full pack, a
		/// full charge).
		/// </summary>
		public static UPBaseItem Create(BaseInventoryItem type)
		{
			return CreateFromRaw(NewRaw(type));
		}

		private static JMItem NewRaw(BaseInventoryItem type)
		{
			// The uid is a GUID in "N" form: 32 hex digits with no dashes.
			JMItem raw = new JMItem { id = type.ID, uid = Guid.NewGuid().ToString("N") };
			// The first matching kind wins. Baits and lures start with the catalog's pack size, a
			// fish finder gets its full charge instead of an amount, and every other kind starts
			// with an amount of 1.
			if (type is Baits) raw.amount = ((Baits)type).XmlModel.Number;
			else if (type is Lure) raw.amount = ((Lure)type).XmlModel.Number;
			else if (type is FishFinder) raw.charge = ((FishFinder)type).XmlModel.MaxCharge;
			else raw.amount = 1;
			return raw;
		}

		public static UPBaseItem CreateFromRaw(JMItem raw)
		{
			// If the lookup yields null or a kind not listed below, no test matches and the
			// ArgumentException at the end is thrown.
			BaseInventoryItem type = UPCatalogRefs.Get<BaseInventoryItem>(raw.id);
			if (type is Rod) return new UPRod(raw);
			if (type is ReelAndLine) return new UPReelAndLine(raw);
			if (type is Baits) return new UPBaits(raw);
			if (type is Lure) return new UPLure(raw);
			if (type is FishFood) return new UPFishFood(raw);
			if (type is Cloth) return new UPCloth(raw);
			if (type is Drink) return new UPDrink(raw);
			if (type is Food) return new UPFood(raw);
			if (type is FishFinder) return new UPFishFinder(raw);
			if (type is Transport) return new UPTransport(raw);
			if (type is Support) return new UPSupport(raw);
			if (type is TournamentInvitation) return new UPTournamentInvitation(raw);
			throw new ArgumentException("Not an inventory item id: " + raw.id);
		}

		public override string ToString()
		{
			return GetType().Name + "/" + ItemRaw.id;
		}
	}
}
