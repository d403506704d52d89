/*
 * XML-serializable data classes for quest conditions, read and written by XmlSerializer. Each kind
 * of condition derives from BaseQC and adds the catalog links and counts it needs. A quest's
 * Conditions array holds them, and the element name chooses the class. Quest.CreateCondition later
 * turns each one into its runtime IQuestCondition. Optional values come with an [XmlIgnore]
 * …Specified flag, so an absent element can be told apart from a zero or false value.
 * CollectFromBuildingsQC keeps either a Coins or a Count element in one field, keyed by
 * ItemChoiceType2.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	#pragma warning disable 1591

	/// <summary>
	/// The members every quest condition holds; the id defaults to the element name.
	/// </summary>
	public abstract class BaseQC {
		/// <summary>
		/// XmlSerializer calls this before it fills the object. So id is the runtime class name,
		/// e.g. "HasSponsorQC" for a HasSponsorQC, unless the element carries an id attribute,
		/// which overwrites it.
		/// </summary>
		protected BaseQC() {
			id = GetType().Name;
		}

		public int CompleteForMoney { get; set; }
		/// <summary>
		/// This follows XmlSerializer's Specified pattern. It is true after reading when a
		/// CompleteForMoney element was present, and while it is false the element is left out on
		/// writing. Check it before trusting a 0 in CompleteForMoney.
		/// </summary>
		[XmlIgnore] public bool CompleteForMoneySpecified { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Lower-case to match the XML attribute name. For SpecificQC it carries the name that
		/// Quest.CreateCondition switches on.
		/// </summary>
		[XmlAttribute] public string id { get; set; }
	}

	/// <summary>
	/// Records which element filled CollectFromBuildingsQC.Item, and is kept out of any generated
	/// schema. Its member names must match the element names in that class's XmlElement attributes,
	/// as XmlChoiceIdentifier requires.
	/// </summary>
	[XmlType(IncludeInSchema = false)]
	public enum ItemChoiceType2 {
		Coins,
		Count,
	}

	public class AcquireLargeStockOfFishQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public int Count { get; set; }
	}

	public class AddFishToLakeQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public CatalogLink LakeLink { get; set; }
	}

	public class AskForHelpQC : BaseQC {
		public int Count { get; set; }
	}

	public class BuildBuildingQC : BaseQC {
		public CatalogLink BuildingLink { get; set; }
		public int Count { get; set; }
	}

	public class BuyFishSpeciesQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
	}

	public class BuyInventoryQC : BaseQC {
		public CatalogLink InventoryItemLink { get; set; }
		public int Count { get; set; }
	}

	public class BuyLakeQC : BaseQC {
		public CatalogLink LakeLink { get; set; }
	}

	/// <summary>
	/// An absent link stays null. The four flags below use the Specified pattern, so WeightAtLeast
	/// 0 with WeightAtLeastSpecified false means no weight was given at all.
	/// </summary>
	public class CatchFishesQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public CatalogLink LocationLink { get; set; }
		public CatalogLink LureLink { get; set; }
		public CatalogLink BaitLink { get; set; }
		public CatalogLink FishFoodLink { get; set; }
		public CatalogLink ReelLink { get; set; }
		public CatalogLink RodLink { get; set; }
		public int Count { get; set; }
		public bool IsMonster { get; set; }
		[XmlIgnore] public bool IsMonsterSpecified { get; set; }
		public bool WithHardROE { get; set; }
		[XmlIgnore] public bool WithHardROESpecified { get; set; }
		public bool IsTrophy { get; set; }
		[XmlIgnore] public bool IsTrophySpecified { get; set; }
		public float WeightAtLeast { get; set; }
		[XmlIgnore] public bool WeightAtLeastSpecified { get; set; }
	}

	public class CatchLootQC : BaseQC {
		public CatalogLink LocationLink { get; set; }
		public int Count { get; set; }
	}

	public class ClearingFindingsQC : BaseQC {
		public int Count { get; set; }
	}

	public class ClearPlantQC : BaseQC {
		public CatalogLink PlantSlotTypeLink { get; set; }
		public int Count { get; set; }
	}

	public class CollectBaitsFromBuildingsQC : BaseQC {
		public int Count { get; set; }
	}

	public class CollectFromBuildingsQC : BaseQC {
		public CatalogLink BuildingLink { get; set; }
		/// <summary>
		/// Either &lt;Coins&gt; or &lt;Count&gt; fills Item as a boxed int. XmlChoiceIdentifier
		/// points at ItemElementName, which records which one was read and picks the element name
		/// on writing. For example, &lt;Count&gt;3&lt;/Count&gt; gives Item 3 and ItemElementName
		/// Count.
		/// </summary>
		[XmlElement("Coins", typeof(int)), XmlElement("Count", typeof(int)), XmlChoiceIdentifier("ItemElementName")]
		public object Item { get; set; }
		/// <summary>
		/// Defaults to Coins, the first enum member, so it must be set to Count before writing an
		/// Item meant as a count.
		/// </summary>
		[XmlIgnore] public ItemChoiceType2 ItemElementName { get; set; }
	}

	public class CompetitonResultQC : BaseQC {
		public int Count { get; set; }
		public int MinPlace { get; set; }
	}

	public class CompleteFishSpeciesCollectionQC : BaseQC {
		public CatalogLink FishSpeciesCollectionLink { get; set; }
		public int Count { get; set; }
	}

	public class CompleteLootsCollectionQC : BaseQC {
		public CatalogLink LootCollectionLink { get; set; }
		public int Count { get; set; }
	}

	public class EarnCoinsQC : BaseQC {
		public int Count { get; set; }
	}

	public class FishingFriendLakeQC : BaseQC {
		public CatalogLink FriendLink { get; set; }
		public int Count { get; set; }
	}

	public class FishSpeciesAmountQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public CatalogLink LakeLink { get; set; }
		public FishSpeciesAmount Amount { get; set; }
	}

	public class FishWasCaughtQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public int Count { get; set; }
	}

	public class FriendCompetitonResultQC : BaseQC {
		public int Count { get; set; }
		public int MinPlace { get; set; }
		public bool IsUniqueFriends { get; set; }
	}

	public class GetInvitationQC : BaseQC {
		public CatalogLink InventoryItemLink { get; set; }
	}

	public class GiveGiftsQC : BaseQC {
		public int Count { get; set; }
	}

	public class HasBuildingQC : BaseQC {
		public CatalogLink BuildingLink { get; set; }
		public int Count { get; set; }
	}

	public class HasFishInInventoryQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
	}

	public class HasInInventoryQC : BaseQC {
		public CatalogLink InventoryItemLink { get; set; }
		public int Count { get; set; }
	}

	/// <summary>
	/// Four amounts in one condition. A resource left out of the XML reads as 0.
	/// </summary>
	public class HasResourceQC : BaseQC {
		public int Coins { get; set; }
		public int Money { get; set; }
		public int Reputation { get; set; }
		public int Attraction { get; set; }
	}

	public class HasSponsorQC : BaseQC {
		public CatalogLink SponsorLink { get; set; }
	}

	public class HelpFriendInBuildingsQC : BaseQC {
		public CatalogLink FriendLink { get; set; }
		public int Count { get; set; }
	}

	public class JoinTournamentQC : BaseQC {
		public CatalogLink TournamentLink { get; set; }
		public int Count { get; set; }
		public bool IsAdvanced { get; set; }
	}

	public class NoBuildingQC : BaseQC {
		public CatalogLink BuildingLink { get; set; }
	}

	public class NoInInventoryQC : BaseQC {
		public CatalogLink InventoryItemLink { get; set; }
	}

	public class RecordAttemptQC : BaseQC {
		public CatalogLink FriendLink { get; set; }
		public int Count { get; set; }
	}

	public class RemoveFishFromLakeQC : BaseQC {
		public CatalogLink FishSpeciesLink { get; set; }
		public CatalogLink LakeLink { get; set; }
	}

	public class RiseReputationQC : BaseQC {
		public int Reputation { get; set; }
	}

	public class SellInventoryQC : BaseQC {
		public CatalogLink InventoryItemLink { get; set; }
		public int Count { get; set; }
	}

	public class SellLargeStockOfFishQC : BaseQC {
		public int Count { get; set; }
	}

	public class ServeClientsQC : BaseQC {
		public CatalogLink ClientTypeLink { get; set; }
		public int Count { get; set; }
	}

	/// <summary>
	/// Adds no members. Only the id attribute tells which concrete condition is meant, and
	/// Quest.CreateCondition maps that name to a runtime class.
	/// </summary>
	public class SpecificQC : BaseQC {
	}

	public class TravelToLocationQC : BaseQC {
		public CatalogLink LocationLink { get; set; }
	}

	public class UpgradeBuildingQC : BaseQC {
		public CatalogLink BuildingLink { get; set; }
		public int Count { get; set; }
	}

	public class UseFishFoodQC : BaseQC {
		public CatalogLink FishFoodLink { get; set; }
		public int Count { get; set; }
	}

	public class VisitFriendQC : BaseQC {
		public CatalogLink FriendLink { get; set; }
		public int Count { get; set; }
	}

	public class WinTournamentQC : BaseQC {
		public CatalogLink TournamentLink { get; set; }
		public int Count { get; set; }
		public bool IsAdvanced { get; set; }
	}
	#pragma warning restore 1591
}
