using System;
using System.Linq;
using XML = ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	/// <summary>Ways to unlock an object: any one variant whose terms all hold unlocks it.</summary>
	public class UnlockConditionVariants {
		public UnlockConditionVariants(XML.UnlockConditionsUnlockCondition[] xmlModel) {
			ConditionVariants = Array.ConvertAll(xmlModel ?? new XML.UnlockConditionsUnlockCondition[0], item => new UnlockCondition(item));
		}

		public UnlockCondition[] ConditionVariants { get; private set; }

		public override string ToString() {
			return string.Join(" | ", ConditionVariants.Select(item => item.ToString()).ToArray());
		}
	}

	/// <summary>One variant; Conditions holds Level, NeighboursNumber, SponsortsCondition, ItemsCondition, QuestCondition or BuyForMoney terms.</summary>
	public class UnlockCondition {
		public UnlockCondition(XML.UnlockConditionsUnlockCondition xmlModel) {
			Conditions = Array.ConvertAll(xmlModel.Items ?? new object[0], CreateTerm);
		}

		public object[] Conditions { get; private set; }

		private static object CreateTerm(object xmlTerm) {
			CatalogManager catalog = CatalogManager.Shared;
			if (xmlTerm is XML.UnlockConditionLevel) {
				return new Level(((XML.UnlockConditionLevel)xmlTerm).Value);
			}
			if (xmlTerm is XML.UnlockConditionNeighboursNumber) {
				return new NeighboursNumber(((XML.UnlockConditionNeighboursNumber)xmlTerm).Value);
			}
			if (xmlTerm is XML.UnlockConditionItems) {
				return new ItemsCondition(Array.ConvertAll(Links(xmlTerm), item => catalog.InventoryManager.GetItem(item.id)));
			}
			if (xmlTerm is XML.UnlockConditionQuests) {
				return new QuestCondition(Array.ConvertAll(Links(xmlTerm), item => catalog.QuestsCatalogManager.GetQuest(item.id)));
			}
			if (xmlTerm is XML.UnlockConditionLinks) {
				return new SponsortsCondition(Array.ConvertAll(Links(xmlTerm), item => catalog.SponsorsManager.GetSponsor(item.id)));
			}
			IxleNor.Debug.Assert(xmlTerm is XML.UnlockConditionBuyForMoney, "Unexpected unlock condition term: " + xmlTerm);
			return new BuyForMoney();
		}

		private static XML.CatalogLink[] Links(object xmlTerm) {
			return ((XML.UnlockConditionLinks)xmlTerm).Link ?? new XML.CatalogLink[0];
		}

		public override string ToString() {
			return string.Join(" & ", Conditions.Select(item => item.ToString()).ToArray());
		}
	}

	/// <summary>The player's level must reach Value.</summary>
	public class Level {
		public Level(int value) { Value = value; }
		public int Value { get; private set; }
		public override string ToString() { return "Level " + Value; }
	}

	/// <summary>The player must have Value neighbours (friends).</summary>
	public class NeighboursNumber {
		public NeighboursNumber(int value) { Value = value; }
		public int Value { get; private set; }
		public override string ToString() { return "NeighboursNumber " + Value; }
	}

	/// <summary>The player must have accepted every one of Sponsors.</summary>
	public class SponsortsCondition {
		public SponsortsCondition(Sponsor[] sponsors) { Sponsors = sponsors; }
		public Sponsor[] Sponsors { get; private set; }
		public override string ToString() { return "Sponsors " + string.Join(",", Sponsors.Select(item => item.ToString()).ToArray()); }
	}

	/// <summary>The player must own every one of Items.</summary>
	public class ItemsCondition {
		public ItemsCondition(BaseInventoryItem[] items) { Items = items; }
		public BaseInventoryItem[] Items { get; private set; }
		public override string ToString() { return "Items " + string.Join(",", Items.Select(item => item.ID).ToArray()); }
	}

	/// <summary>The player must have completed every one of Quests.</summary>
	public class QuestCondition {
		public QuestCondition(Quest[] quests) { Quests = quests; }
		public Quest[] Quests { get; private set; }
		public override string ToString() { return "Quests " + string.Join(",", Quests.Select(item => item.XmlModel.id).ToArray()); }
	}

	/// <summary>The object may be unlocked early for money; it sets no requirement itself.</summary>
	public class BuyForMoney {
		public override string ToString() { return "BuyForMoney"; }
	}
}
