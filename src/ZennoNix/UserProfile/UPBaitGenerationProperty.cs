using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A bait-generating building's state: when its baits were last collected.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPBaitGenerationProperty
	{
		[JsonProperty("last_time")] public DateTime LastTime { get; set; }
	}
}
