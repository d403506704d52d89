using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Energy or stamina: the points left and when the last point came back.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPRestorableResource
	{
		[JsonProperty("current")] public float Current { get; set; }
		[JsonProperty("last_time")] public DateTime LastTime { get; set; }
	}
}
