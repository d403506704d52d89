using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A caught fish kept in the inventory: its species, weight and whether it carries roe.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPFish : IUPIdentifiable
	{
		[JsonConstructor]
		private UPFish()
		{
		}

		public UPFish(FishSpecies species)
		{
			m_species = species.XmlModel.id;
			m_uid = Guid.NewGuid().ToString("N");
		}

		[JsonProperty("species")] private string m_species;
		[JsonProperty("uid")] private string m_uid;
		[JsonProperty("weight")] public float Weight { get; set; }
		[JsonProperty("roe")] public bool Roe { get; set; }

		public FishSpecies Species { get { return UPCatalogRefs.Get<FishSpecies>(m_species); } }

		public string Identifier { get { return m_uid; } }

		public override string ToString()
		{
			return m_species + "/" + Weight + "/" + Roe;
		}
	}
}
