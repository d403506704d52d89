/*
 * Wraps a tournament event as an array of user profile IDs, taken from the First member of each
 * dictionary entry.
 */
using IxleNor.Common;
using System.Linq;
using IxleNor.Common.Defenition;

namespace ZennoNix.UserProfile
{
	public class UPTournamentEvent : UPEvent
	{
		public UPTournamentEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			// A null or empty dictionary gives an empty array, so UserProfileIDs is never null and
			// ToString can always read Length.
			if (eventRaw.@params.dictionary == null || eventRaw.@params.dictionary.Count == 0)
			{
				UserProfileIDs = new string[0];
			}
			else
			{
				UserProfileIDs = eventRaw.@params.dictionary.ConvertAll (input => input.First
				                                                        ).ToArray ();
			}
		}
		
		public string[] UserProfileIDs{ get; private set; }


		public override string ToString ()
		{
			return base.ToString () + "/" + UserProfileIDs.Length;
		}
	}
}
