/*
 * Keeps the equipped gear as item references in memory and as uids in JSON. Serializing writes
 * each slot's item uid. Deserializing only stores the uids in m_uids, and the slots stay null
 * until Resolve is called with the inventory, so Resolve must run after both are loaded.
 */
using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The gear in use: items of the inventory, stored by their uids.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPEquippedItems
	{
		public UPRod Rod { get; set; }
		public UPReelAndLine Reel { get; set; }
		public UPBaits Baits { get; set; }
		public UPLure Lure { get; set; }
		public UPFishFinder FishFinder { get; set; }

		[JsonProperty("rod")] private string RodUid { get { return Uid(Rod); } set { m_uids[0] = value; } }
		[JsonProperty("reel")] private string ReelUid { get { return Uid(Reel); } set { m_uids[1] = value; } }
		[JsonProperty("baits")] private string BaitsUid { get { return Uid(Baits); } set { m_uids[2] = value; } }
		[JsonProperty("lure")] private string LureUid { get { return Uid(Lure); } set { m_uids[3] = value; } }
		[JsonProperty("fish_finder")] private string FishFinderUid { get { return Uid(FishFinder); } set { m_uids[4] = value; } }

		/// <summary>
		/// The index order matches the private setters: rod 0, reel 1, baits 2, lure 3, fish finder
		/// 4.
		/// </summary>
		private readonly string[] m_uids = new string[5];

		private static string Uid(UPBaseItem item)
		{
			return item != null ? item.Identifier : null;
		}

		/// <summary>
		/// Joins the uids read from JSON to the inventory's items.
		/// </summary>
		public void Resolve(UPObjectsCollection<UPBaseItem> items)
		{
			// An item of the wrong class for its slot leaves that slot null through the as-cast.
			Func<int, UPBaseItem> find = i => m_uids[i] != null ? items.GetObjectByIdentifier(m_uids[i]) : null;
			Rod = find(0) as UPRod;
			Reel = find(1) as UPReelAndLine;
			Baits = find(2) as UPBaits;
			Lure = find(3) as UPLure;
			FishFinder = find(4) as UPFishFinder;
		}
	}
}
