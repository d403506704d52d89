using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A plant growing on a plant slot of a map; it blocks the building slots its slot covers.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPPlant : IUPIdentifiable
	{
		[JsonConstructor]
		private UPPlant()
		{
		}

		public UPPlant(int slotIndex)
		{
			SlotIndex = slotIndex;
		}

		[JsonProperty("slot")] public int SlotIndex { get; private set; }

		public string Identifier { get { return SlotIndex.ToString(); } }
	}
}
