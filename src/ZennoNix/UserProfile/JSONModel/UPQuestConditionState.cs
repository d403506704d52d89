using Newtonsoft.Json;

namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// The saved progress of one quest condition: how many of its count are done (1 = done for a
	/// condition without a count).
	/// </summary>
	public class UPQuestConditionState
	{
		[JsonProperty("number")]
		public int Number { get; set; }
	}
}
