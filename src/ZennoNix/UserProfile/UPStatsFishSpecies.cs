using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// How many fish of a species the player has caught and the heaviest one.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPStatsFishSpecies : IUPIdentifiable
	{
		[JsonConstructor]
		private UPStatsFishSpecies()
		{
		}

		public UPStatsFishSpecies(FishSpecies species, float maxWeight)
		{
			m_species = species.XmlModel.id;
			MaxWeight = maxWeight;
		}

		[JsonProperty("species")] private string m_species;
		[JsonProperty("total")] public int Total { get; set; }
		[JsonProperty("max_weight")] public float MaxWeight { get; set; }

		public FishSpecies Species { get { return UPCatalogRefs.Get<FishSpecies>(m_species); } }

		public string Identifier { get { return m_species; } }
	}
}
