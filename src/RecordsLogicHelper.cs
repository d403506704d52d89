/*
 * Applies record-set events to the records tables of the player's own buildings within one profile
 * update, and asks the GUI director to announce a change of leader. A helper is active from
 * construction until Reset, which also resets and drops the director; RecordsManager checks
 * IsActive before it hands events over.
 */
using System.Collections.Generic;
using log4net;
using ZennoNix;
using ZennoNix.UserProfile;

/// <summary>
/// The owner's side of record competitions: a record set on one of the player's records buildings
/// goes into that building's table, and a new leader is announced.
/// </summary>
public class RecordsLogicHelper
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(RecordsLogicHelper));

	private readonly string m_name;
	private RecordsGUIDirector m_guiDirector;

	public RecordsLogicHelper(string name)
	{
		m_name = name;
		IsActive = true;
	}

	public bool IsActive { get; private set; }

	public void SetGUIDirector(RecordsGUIDirector guiDirector)
	{
		m_guiDirector = guiDirector;
	}

	public void Reset()
	{
		IsActive = false;
		if (m_guiDirector != null) {
			m_guiDirector.Reset();
			m_guiDirector = null;
		}
	}

	public void ApplyRecordSetEvents(UPRecordSetEvent[] events)
	{
		UserProfileManager manager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
		UPUser user = manager.GetProfile();
		// BeginUpdate and EndUpdate bracket the whole batch, so all events of one call change the
		// profile as one update.
		manager.BeginUpdate();
		foreach (UPRecordSetEvent recordEvent in events) {
			UPBuilding building = FindBuilding(user.Profile, recordEvent.BuildingId);
			if (recordEvent.OwnerId != user.UserId || building == null || building.RecordsProperty == null) {
				LOG.Warn(m_name + ": record for an unknown building " + recordEvent);
				continue;
			}
			UPRecordsProperty records = building.RecordsProperty;
			// The leader is read before SetRecord so that a change can be detected afterwards. For
			// example, if user A was first and the new record puts user B first, the director
			// shows B. An empty table starts with a null leader, so the first record to enter it
			// is announced.
			string leader = records.Records.Count > 0 ? records.Records.Objects[0].UserId : null;
			records.SetRecord(new UPRecord(recordEvent.UserId, recordEvent.UserName, recordEvent.Result, recordEvent.TimeStamp));
			if (records.Records.Count > 0 && records.Records.Objects[0].UserId != leader && m_guiDirector != null) {
				m_guiDirector.ShowNewTopUser(records);
			}
		}
		manager.EndUpdate();
	}

	/// <summary>
	/// Searches the field map and then each lake map in order, and returns the first building whose
	/// UID matches, or null.
	/// </summary>
	private static UPBuilding FindBuilding(UPProfile profile, string uid)
	{
		var maps = new List<UPBaseMap> { profile.Field };
		maps.AddRange(profile.Lakes.Objects);
		foreach (UPBaseMap map in maps) {
			foreach (UPBuilding building in map.Buildings.Objects) {
				if (building.UID == uid) return building;
			}
		}
		return null;
	}
}
