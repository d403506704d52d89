/*
 * Translates between catalog or profile objects and the string ids the profile stores. IdOf turns
 * an object into its id and checks the profile's identifiable interface first. Get turns a type
 * and an id back into an object through the shared catalog's managers. IsCatalogType accepts the
 * same types Get does, so a caller can test a type before calling Get, which throws for any other
 * type.
 */
using System;
using System.Linq;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The profile keeps catalog objects by their ids: this finds an object's id and the catalog
	/// object of an id.
	/// </summary>
	public static class UPCatalogRefs
	{
		/// <summary>
		/// Any subclass of BaseInventoryItem counts, but the other types must match exactly, so a
		/// subclass of Lake, for example, is rejected.
		/// </summary>
		public static bool IsCatalogType(Type type)
		{
			return typeof(BaseInventoryItem).IsAssignableFrom(type) || type == typeof(FishSpecies) || type == typeof(Building)
				|| type == typeof(Lake) || type == typeof(FishingLocation) || type == typeof(Sponsor) || type == typeof(ClientType)
				|| type == typeof(Loot) || type == typeof(Tournament);
		}

		public static string IdOf(object obj)
		{
			if (obj == null) return null;
			// The interface is checked first, so an object that is both identifiable and one of
			// the listed types yields its Identifier.
			if (obj is IUPIdentifiable) return ((IUPIdentifiable)obj).Identifier;
			if (obj is UPQuest) return ((UPQuest)obj).ID;
			if (obj is UPQuestCompleted) return ((UPQuestCompleted)obj).ID;
			if (obj is BaseInventoryItem) return ((BaseInventoryItem)obj).ID;
			if (obj is FishSpecies) return ((FishSpecies)obj).XmlModel.id;
			if (obj is Building) return ((Building)obj).XmlModel.id;
			if (obj is Lake) return ((Lake)obj).XmlModel.id;
			if (obj is FishingLocation) return ((FishingLocation)obj).XmlModel.id;
			if (obj is Sponsor) return ((Sponsor)obj).XmlModel.id;
			if (obj is ClientType) return ((ClientType)obj).XmlModel.id;
			if (obj is Loot) return ((Loot)obj).XmlModel.id;
			if (obj is Tournament) return ((Tournament)obj).XmlModel.id;
			throw new ArgumentException("Not a profile or catalog object: " + obj.GetType());
		}

		public static T Get<T>(string id) where T : class
		{
			// The cast throws if the id resolves to an inventory item of a different subclass than
			// T, for example a rod id read as Baits.
			return (T)Get(typeof(T), id);
		}

		public static object Get(Type type, string id)
		{
			// A null or empty id yields null before the type is checked, so an unsupported type
			// with an empty id does not throw.
			if (string.IsNullOrEmpty(id)) return null;
			CatalogManager catalog = CatalogManager.Shared;
			if (typeof(BaseInventoryItem).IsAssignableFrom(type)) return catalog.InventoryManager.GetItem(id);
			if (type == typeof(FishSpecies)) return catalog.FishSpeciesManager.GetFishSpecies(id);
			if (type == typeof(Building)) return catalog.BuildingManager.GetBuilding(id);
			if (type == typeof(Lake)) return catalog.PlayerSiteManager.GetLake(id);
			if (type == typeof(FishingLocation)) return catalog.FishingLocationsManager.GetFishingLocation(id);
			if (type == typeof(Sponsor)) return catalog.SponsorsManager.GetSponsor(id);
			if (type == typeof(ClientType)) return catalog.ClientTypeManager.GetClientType(id);
			// Loot has no lookup by id: the whole list is scanned, and an id that isn't there
			// yields null.
			if (type == typeof(Loot)) return catalog.LootsManager.GetAllLoots().FirstOrDefault(x => x.XmlModel.id == id);
			if (type == typeof(Tournament)) return catalog.TournamentsManager.GetTournament(id);
			throw new ArgumentException("Not a catalog type: " + type);
		}
	}
}
