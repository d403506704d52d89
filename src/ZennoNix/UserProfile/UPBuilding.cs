/*
 * Holds one placed building and the state of its abilities, serialized by Json.NET with opt-in
 * members. The public constructor walks the catalog building's abilities and creates a property
 * object for each kind it recognises. An ability the building lacks leaves its property null, and
 * that property is then left out of the JSON. The catalog building is looked up from the stored id
 * on each read of Type.
 */
using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A building on a slot of the player's field or of a lake, with the state of its abilities.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPBuilding : IUPIdentifiable
	{
		/// <summary>
		/// Used by Json.NET on load, which then fills the fields from the JSON.
		/// </summary>
		[JsonConstructor]
		private UPBuilding()
		{
		}

		/// <summary>
		/// Timed abilities start counting from buildTime.
		/// </summary>
		public UPBuilding(Building type, int slotIndex, DateTime buildTime)
		{
			m_type = type.XmlModel.id;
			UID = Guid.NewGuid().ToString("N");
			SlotIndex = slotIndex;
			// If the same kind of ability appears twice, the later one replaces the earlier
			// property. Abilities of unlisted kinds are ignored.
			foreach (object ability in type.Abilities)
			{
				if (ability is BaitGeneration)
				{
					BaitGenerationProperty = new UPBaitGenerationProperty { LastTime = buildTime };
				}
				else if (ability is CoinsIncome)
				{
					CoinsIncomeProperty = new UPCoinsIncomeProperty { LastTime = buildTime };
				}
				else if (ability is RecordsUnlock)
				{
					// The records property is built from this building's uid, so UID must already
					// be set when the loop runs.
					RecordsProperty = new UPRecordsProperty(UID, buildTime);
				}
			}
		}

		[JsonProperty("type")] private string m_type;
		[JsonProperty("uid")] public string UID { get; private set; }
		[JsonProperty("slot")] public int SlotIndex { get; set; }
		[JsonProperty("bait_generation", NullValueHandling = NullValueHandling.Ignore)] public UPBaitGenerationProperty BaitGenerationProperty { get; private set; }
		[JsonProperty("coins_income", NullValueHandling = NullValueHandling.Ignore)] public UPCoinsIncomeProperty CoinsIncomeProperty { get; private set; }
		[JsonProperty("records", NullValueHandling = NullValueHandling.Ignore)] public UPRecordsProperty RecordsProperty { get; private set; }

		public Building Type { get { return UPCatalogRefs.Get<Building>(m_type); } }

		public string Identifier { get { return UID; } }

		public override string ToString()
		{
			return m_type + "/" + SlotIndex + "/" + UID;
		}
	}
}
