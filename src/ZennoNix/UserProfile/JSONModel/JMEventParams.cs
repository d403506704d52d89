using System;
using System.Collections.Generic;
using IxleNor.Common.Defenition;

namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// Parameters of a server event; each kind fills only its own fields.
	/// </summary>
	public class JMEventParams
	{
		// friends
		public string user_id;
		public string user_name;
		public string request_id;
		public bool? accepted;
		// chat
		public string message;
		public string time;
		// cross promotion
		public int? shinersReward;
		public string appName;
		public string appIconUrl;
		// promo
		public bool? action_enabled;
		public string action_id;
		public string action_title;
		public string action_description;
		public string action_image_url;
		public string action_url;
		public string action_start_time;
		public string action_end_time;
		public string action_country;
		public string action_not_country;
		public string action_platform;
		public string action_not_platform;
		// what's new
		public string new_version;
		public string new_changes;
		// tournament: the profile ids (First) with their names (Second)
		public List<Pair<string, string>> dictionary;
		// login
		public string device_id;
		// records: the owner, the building and the record set
		public string owner_id;
		public string building_id;
		public string fish_species;
		public float? weight;
		public int? place;
		// global tournaments: the tournament as the server lists it
		public Newtonsoft.Json.Linq.JObject tournament;
		// purchases
		public string product_id;
		public string transaction_id;
	}
}
