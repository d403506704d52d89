/*
 * Keeps one current quest as its catalog id plus one saved state per condition; the catalog quest
 * and its reward are looked up by that id on every read and are left out of the JSON.
 */
using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A current quest of the player: the catalog quest's id and one saved state per condition.
	/// </summary>
	public class UPQuest
	{
		/// <summary>
		/// Used only by JSON deserialization, which fills ID and States from "id" and "states".
		/// </summary>
		[JsonConstructor]
		private UPQuest()
		{
		}

		public UPQuest(Quest quest)
		{
			ID = quest.XmlModel.id;
			// One fresh state per catalog condition, each with Number 0; a quest with three
			// conditions gets three states.
			States = new UPQuestConditionState[quest.Conditions.Length];
			for (int i = 0; i < States.Length; i++)
			{
				States[i] = new UPQuestConditionState();
			}
		}

		[JsonProperty("id")]
		public string ID { get; private set; }

		[JsonProperty("states")]
		public UPQuestConditionState[] States { get; private set; }

		[JsonIgnore]
		public Quest QuestDescription
		{
			get { return CatalogManager.Shared.QuestsCatalogManager.GetQuest(ID); }
		}

		[JsonIgnore]
		public Reward Reward
		{
			get { return QuestDescription.Reward; }
		}

		public override string ToString()
		{
			return "UPQuest: " + ID;
		}
	}
}
