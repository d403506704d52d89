using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A map of the player's site (the field or a lake): the buildings on its slots and the plants
	/// that still block some of them.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPBaseMap
	{
		[JsonProperty("buildings")]
		public UPObjectsCollection<UPBuilding> Buildings { get; private set; } = new UPObjectsCollection<UPBuilding>();

		[JsonProperty("plants")]
		public UPObjectsCollection<UPPlant> Plants { get; private set; } = new UPObjectsCollection<UPPlant>();
	}
}
