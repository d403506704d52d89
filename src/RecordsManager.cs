using System.Collections.Generic;
using ZennoNix.UserProfile;

/// <summary>
/// Receives the record-set events that the session fetches for the player's records buildings, and
/// hands them to the site's records helper; events that come while no site is open wait for the next.
/// </summary>
public static class RecordsManager
{
	private static RecordsLogicHelper s_helper;
	private static readonly List<UPRecordSetEvent> s_pending = new List<UPRecordSetEvent>();
	private static UserSessionManager s_session;

	public static void UpdateRecordsWithHelper(RecordsLogicHelper helper)
	{
		UserSessionManager session = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		if (s_session != session) {
			session.RecordSetEventsHandler += OnRecordSetEvents;
			s_session = session;
		}
		s_helper = helper;
		if (s_pending.Count > 0) {
			UPRecordSetEvent[] pending = s_pending.ToArray();
			s_pending.Clear();
			OnRecordSetEvents(pending);
		}
	}

	private static void OnRecordSetEvents(UPRecordSetEvent[] events)
	{
		if (s_helper != null && s_helper.IsActive) {
			s_helper.ApplyRecordSetEvents(events);
		} else {
			s_pending.AddRange(events);
		}
	}
}
