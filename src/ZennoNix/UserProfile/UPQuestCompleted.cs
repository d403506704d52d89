using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A quest the player has completed, kept by its catalog id.
	/// </summary>
	public class UPQuestCompleted
	{
		[JsonConstructor]
		private UPQuestCompleted()
		{
		}

		public UPQuestCompleted(Quest quest)
		{
			ID = quest.XmlModel.id;
		}

		[JsonProperty("id")]
		public string ID { get; private set; }

		[JsonIgnore]
		public Quest QuestDescription
		{
			get { return CatalogManager.Shared.QuestsCatalogManager.GetQuest(ID); }
		}
	}
}
