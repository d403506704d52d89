/*
 * Adds to a site map the state of one bought lake: its buy time, when fish were last taken to
 * stock, and its fish populations. The populations are a collection alongside the base map's
 * buildings and plants, and the lake is keyed by the catalog lake's id.
 */
using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A lake the player bought: its fish populations, its buildings and the last fish stock taken.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPLake : UPBaseMap, IUPIdentifiable
	{
		[JsonConstructor]
		private UPLake()
		{
		}

		public UPLake(Lake lake, DateTime buyTime)
		{
			m_lake = lake.XmlModel.id;
			BuyTime = buyTime;
			// MinValue stands for no fish stock taken since the purchase.
			LastFishStock = DateTime.MinValue;
		}

		[JsonProperty("lake")] private string m_lake;
		[JsonProperty("buy_time")] public DateTime BuyTime { get; private set; }
		[JsonProperty("last_fish_stock")] public DateTime LastFishStock { get; set; }

		[JsonProperty("fish_population")]
		public UPObjectsCollection<UPFishPopulation> FishPopulation { get; private set; } = new UPObjectsCollection<UPFishPopulation>();

		/// <summary>
		/// Looked up in the catalog on every read.
		/// </summary>
		public Lake LakeDescription { get { return UPCatalogRefs.Get<Lake>(m_lake); } }

		public string Identifier { get { return m_lake; } }

		public override string ToString()
		{
			return m_lake;
		}
	}
}
