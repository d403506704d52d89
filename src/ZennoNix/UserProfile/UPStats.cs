using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's catch statistics per fish species.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPStats
	{
		[JsonProperty("fish_species")]
		public UPObjectsCollection<UPStatsFishSpecies> FishSpecies { get; private set; } = new UPObjectsCollection<UPStatsFishSpecies>();
	}
}
