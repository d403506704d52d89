using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's history in a catalog tournament: how often joined and won, and the best place.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPTournament : IUPIdentifiable
	{
		[JsonConstructor]
		private UPTournament()
		{
		}

		public UPTournament(Tournament tournament)
		{
			m_tournament = tournament.XmlModel.id;
			BestPlace = int.MaxValue;
		}

		[JsonProperty("tournament")] private string m_tournament;
		[JsonProperty("competed")] public int Competed { get; set; }
		[JsonProperty("won")] public int Won { get; set; }
		[JsonProperty("best_place")] public int BestPlace { get; set; }

		public Tournament Tournament { get { return UPCatalogRefs.Get<Tournament>(m_tournament); } }

		public string Identifier { get { return m_tournament; } }
	}
}
