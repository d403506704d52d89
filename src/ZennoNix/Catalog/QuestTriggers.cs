/*
 * Declares the quest trigger kinds as XML-serializable classes. Triggers that carry links hold the
 * raw link lists read from XML and turn them into catalog objects when SetCrossReferences is
 * called. The other triggers carry a number or nothing beyond their type. The resolved arrays are
 * marked XmlIgnore, so they are neither read from XML nor written to it.
 */
using System;
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	/// <summary>
	/// Base of the quest triggers read from the catalog; links are resolved once every manager exists.
	/// </summary>
	public abstract class BaseQT
	{
		/// <summary>
		/// Does nothing by default, for triggers without links; overrides resolve links through
		/// CatalogManager.Shared, so its managers must be built first.
		/// </summary>
		public virtual void SetCrossReferences()
		{
		}
	}

	public class ClientTypeAppearQT : BaseQT
	{
		[XmlElement("ClientTypeLink")] public CatalogLink[] ClientTypeLinks { get; set; }
		[XmlIgnore] public ClientType[] ClientTypes { get; private set; }

		public override void SetCrossReferences()
		{
			ClientTypes = Array.ConvertAll(ClientTypeLinks ?? new CatalogLink[0], link => CatalogManager.Shared.ClientTypeManager.GetClientType(link.id));
		}
	}

	public class CompletedQuestQT : BaseQT
	{
		[XmlElement("QuestLink")] public CatalogLink[] QuestLinks { get; set; }
		[XmlIgnore] public Quest[] Quests { get; private set; }

		public override void SetCrossReferences()
		{
			// Quests resolve by id through QuestsCatalogManager, and a missing list yields an
			// empty array.
			Quests = Array.ConvertAll(QuestLinks ?? new CatalogLink[0], link => CatalogManager.Shared.QuestsCatalogManager.GetQuest(link.id));
		}
	}

	public class InventoryQT : BaseQT
	{
		[XmlElement("InventoryItemLink")] public CatalogLink[] InventoryItemLinks { get; set; }
		[XmlIgnore] public BaseInventoryItem[] InventoryItems { get; private set; }

		public override void SetCrossReferences()
		{
			InventoryItems = Array.ConvertAll(InventoryItemLinks ?? new CatalogLink[0], link => CatalogManager.Shared.InventoryManager.GetItem(link.id));
		}
	}

	public class LevelQT : BaseQT
	{
		public int Level { get; set; }
	}

	public class NeighboursCountQT : BaseQT
	{
		public int Count { get; set; }
	}

	public class CountryMapOpenedQT : BaseQT {}
	public class FirstSponsorAppearsQT : BaseQT {}
	public class LootCaughtQT : BaseQT {}
	public class MonsterCaughtQT : BaseQT {}
	public class NeighborVisitedQT : BaseQT {}
	public class SiteViewOpenedQT : BaseQT {}
	public class SomethingBrokenQT : BaseQT {}
	public class TrophyCaughtQT : BaseQT {}
	public class WorldMapOpenedQT : BaseQT {}
}
