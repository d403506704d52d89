using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An income building's state: when its coins were last collected.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPCoinsIncomeProperty
	{
		[JsonProperty("last_time")] public DateTime LastTime { get; set; }
	}
}
