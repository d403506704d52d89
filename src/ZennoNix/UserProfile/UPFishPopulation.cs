using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A fish species living in the player's lake: how much of it, and whether it is breeding or
	/// being thinned out since GrowthTime.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPFishPopulation : IUPIdentifiable
	{
		public enum FP_STATE
		{
			Idle,
			Breeding,
			Removing
		}

		[JsonConstructor]
		private UPFishPopulation()
		{
		}

		public UPFishPopulation(FishSpecies species, DateTime growthTime, FishSpeciesAmount amount)
		{
			m_species = species.XmlModel.id;
			GrowthTime = growthTime;
			Amount = amount;
			State = FP_STATE.Idle;
		}

		[JsonProperty("species")] private string m_species;
		[JsonProperty("amount")] public FishSpeciesAmount Amount { get; set; }
		[JsonProperty("state")] public FP_STATE State { get; set; }
		[JsonProperty("growth_time")] public DateTime GrowthTime { get; set; }

		public FishSpecies Species { get { return UPCatalogRefs.Get<FishSpecies>(m_species); } }

		public string Identifier { get { return m_species; } }

		public override string ToString()
		{
			return m_species + "/" + Amount + "/" + State;
		}
	}
}
