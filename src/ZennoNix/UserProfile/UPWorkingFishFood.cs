/*
 * Records chum active in a fishing location by storing the catalog food's id and its activation
 * time. The FishFood property looks up the catalog object again on every read, and the same id
 * serves as Identifier.
 */
using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Chum thrown in a fishing location and the time it was thrown.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPWorkingFishFood : IUPIdentifiable
	{
		[JsonConstructor]
		private UPWorkingFishFood()
		{
		}

		public UPWorkingFishFood(FishFood fishFood, DateTime activationTime)
		{
			m_fishFood = fishFood.ID;
			ActivationTime = activationTime;
		}

		[JsonProperty("fish_food")] private string m_fishFood;
		[JsonProperty("activation_time")] public DateTime ActivationTime { get; set; }

		/// <summary>
		/// Looked up as a BaseInventoryItem and then cast to FishFood.
		/// </summary>
		public FishFood FishFood { get { return (FishFood)UPCatalogRefs.Get<BaseInventoryItem>(m_fishFood); } }

		public string Identifier { get { return m_fishFood; } }
	}
}
