/*
 * Records the player's state in one catalog fishing location, keyed by the location's id. That
 * state is the chum working there, kept in a collection that starts empty and is filled from JSON
 * on load.
 */
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's state in a fishing location: the chum working there.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPFishingLocation : IUPIdentifiable
	{
		/// <summary>
		/// Leaves m_location for Json.NET to fill. Location is looked up from that id on each read.
		/// </summary>
		[JsonConstructor]
		private UPFishingLocation()
		{
		}

		public UPFishingLocation(FishingLocation location)
		{
			m_location = location.XmlModel.id;
		}

		[JsonProperty("location")] private string m_location;

		[JsonProperty("working_fish_food")]
		public UPObjectsCollection<UPWorkingFishFood> WorkingFishFood { get; private set; } = new UPObjectsCollection<UPWorkingFishFood>();

		public FishingLocation Location { get { return UPCatalogRefs.Get<FishingLocation>(m_location); } }

		public string Identifier { get { return m_location; } }
	}
}
