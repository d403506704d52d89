/*
 * Stores the player's own best results in the profile's MyRecordsTables, looked up first by owner
 * id and then by records building id, and works out the prize a result would earn at a given
 * place. TryAddMyRecord and UpdateMyRecord write through CreateOrGetMyRecord.
 * MergeRecordsTableWithMyRecord lays the locally stored result over a friend's records table and
 * re-ranks the table when the local result is newer. Instance methods dereference Profile, so Init
 * must run first. Each method that changes stored data ends with m_manager.UpdateProfile.
 */
using System;
using System.Linq;
using ZennoNix.Catalog;
using System.Collections.Generic;
using IxleNor;

namespace ZennoNix.UserProfile {
	public class UserProfileRecordsManager {
		/// <summary>
		/// Used to save the profile after changes and to get the current user id during a merge.
		/// </summary>
		UserProfileManager m_manager;

		public UserProfileRecordsManager( UserProfileManager manager ) {
			m_manager 	= manager;
			m_manager.ToString( );
		}

		public UPProfile Profile { get; set; }

		public void Init( UPProfile profile ) {
			Profile = profile;
		}

		/// <summary>
		/// The building is only checked, never used. The asserts require the lake to belong to the
		/// visited friend's profile and to contain the building, and FriendVisitingManager then
		/// builds the location from the lake alone.
		/// </summary>
		public FishingLocation GenerateFishingLocationForCompetition( UPBuilding building, UPLake lake ) {
			IxleNor.Debug.Assert( building != null, "building is null" );
			IxleNor.Debug.Assert( lake != null, "lake is null" );
			IxleNor.Debug.Assert( FriendVisitingManager.GetInstance( ).FriendProfile.Lakes.Objects.Contains( lake ), "Can set records only in visitor mode" + lake + ", " + building ); 
			IxleNor.Debug.Assert( lake.Buildings.Objects.Contains( building ), "Lake must contain specified building" + lake + ", " + building );

			return FriendVisitingManager.GetInstance( ).GenerateFishingLocationForLake( lake );
		}

		/// <summary>
		/// Flattens every owner's table into one array, ordered by table and then by record within
		/// each table.
		/// </summary>
		public UPMyRecord[] GetAllMyRecords( ) {
			return Profile.MyRecordsTables.Objects.SelectMany( x => x.Records.Objects ).ToArray( );
		}

		/// <summary>
		/// Read-only two-level lookup that returns null when either the owner's table or the
		/// building's record is missing; unlike CreateOrGetMyRecord it never creates anything.
		/// </summary>
		public UPMyRecord GetMyRecord( string ownerId, string buildingId ) {
	    var res = ( UPMyRecord ) null;
			var table = Profile.MyRecordsTables.GetObjectByIdentifier( ownerId );
			if ( table != null ) {
				res = table.Records.GetObjectByIdentifier( buildingId );
			}
			return res;
		}

		/// <summary>
		/// Scans every building in the user's profile and returns the RecordsProperty of the first
		/// one whose BuildingUID matches, or null if none does.
		/// </summary>
		public static UPRecordsProperty GetRecordsProperty( UPUser user, string buildingId ) {
			var buildings = UserProfileBuildingsManager.GetAllBuildingsFromProfile( user.Profile );

			var recordBuildings = buildings.Where( x => x.RecordsProperty != null );

			var recordsBuilding = recordBuildings.FirstOrDefault( x => x.RecordsProperty.BuildingUID == buildingId );

			return recordsBuilding != null ? recordsBuilding.RecordsProperty : null;
		}

		/// <summary>
		/// With entries, index 0 is treated as first place. With an empty table it assumes 90% of
		/// the lowest prize's MaxResult, e.g. MaxResult 100 gives 90, which lands on prize 0
		/// because 90 &lt; 100. With no prizes the assumed result stays 0 and the answer is null.
		/// </summary>
		public static Reward GetPossibleReward( RecordsUnlock recordsInfo, UPRecordsProperty recordsState ) {
			UPRecord[] records = recordsState.Records.Objects;
			if ( records.Length > 0 ) {
				float firstPlaceResult = recordsState.Records.Objects[0].Result;
				return GetRewardForPlace( recordsInfo.Prizes, 0, firstPlaceResult );
			} else {
				float possibleFirstResult = 0f;
				if ( recordsInfo.Prizes.Length > 0 ) {
					possibleFirstResult = recordsInfo.Prizes[0].XmlModel.MaxResult * 0.9f;
				}
				return GetRewardForPlace( recordsInfo.Prizes, 0, possibleFirstResult ); 
			}
		}

		/// <summary>
		/// Walks prizes in ascending MaxResult order and picks the first one whose MaxResult
		/// exceeds the result; the last prize catches results above every threshold. Place 0 gets
		/// that prize's Reward unchanged. Places 1 and 2 get coins halved per place and rounded up,
		/// e.g. 25 coins gives 13 at place 1 and 7 at place 2. A result of 0, a place of 3 or more,
		/// or an empty prize list all give null.
		/// </summary>
		public static Reward GetRewardForPlace( RecordsUnlock.RecordPrize[] prizesSortedByMaxResult, int place, float result ) {
			float prevMaxResult = float.MinValue;

			if ( result == 0f ) {
				return null;
			}

			if ( place < 3 ) {
				RecordsUnlock.RecordPrize lastRecordPrize = null;

				if ( prizesSortedByMaxResult.Length > 0 ) {
					lastRecordPrize = prizesSortedByMaxResult.Last( );
				}
				foreach ( var recordPrize in prizesSortedByMaxResult ) {
					// Equal MaxResult values also fail this check, because the comparison is
					// strict.
					IxleNor.Debug.Assert( prevMaxResult < recordPrize.XmlModel.MaxResult, "Prizes must be sorted by MaxResult (ascending)" );
					prevMaxResult = recordPrize.XmlModel.MaxResult;
					if ( ( result < recordPrize.XmlModel.MaxResult ) || ReferenceEquals( recordPrize, lastRecordPrize ) ) {
						if ( place == 0 ) {
							return recordPrize.Reward;
						} else {
							float subMultiplier = UnityEngine.Mathf.Pow( 0.5f, place );
							int subCoins = UnityEngine.Mathf.CeilToInt( recordPrize.Reward.XmlModel.Coins * subMultiplier );
							// The reduced reward is built with only Coins set, so nothing else
							// from the prize's reward carries over.
							Catalog.XMLModel.Reward subReward = new Catalog.XMLModel.Reward( ) {
								Coins = subCoins
							};
							return new Reward( subReward );
						}
					}
				}
				return null;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Returns the existing record, or adds a placeholder and, if needed, a new owner table
		/// holding it. canCollectAfterCreate only affects a newly created record. This method does
		/// not save; its callers do.
		/// </summary>
		UPMyRecord CreateOrGetMyRecord( string ownerId, string buildingId, bool canCollectAfterCreate ) {
			var res = ( UPMyRecord )null;
			var table = Profile.MyRecordsTables.GetObjectByIdentifier( ownerId );
			if ( table != null ) {
				res = table.Records.GetObjectByIdentifier( buildingId );
			}
			if ( res == null ) {
				// Result 0 and DateTime.MinValue lose to any positive result and any later
				// timestamp in the update methods. The place int.MaxValue equals NO_PLACE.
				res = new UPMyRecord( buildingId, 0f, DateTime.MinValue, Int32.MaxValue, canCollectAfterCreate );
				if ( table == null ) {
					table = new UPMyRecordsTable( ownerId, res );
					Profile.MyRecordsTables.AddObject( table );
				} else {
					table.Records.AddObject( res );
				}
			}
			return res;
		}

		/// <summary>
		/// Keeps only strictly better positive results and then replaces result, timestamp and
		/// place together. A result of 0 or below is rejected before any record is created.
		/// </summary>
		public bool TryAddMyRecord( string ownerId, string buildingId, float result, int place, DateTime timestamp, bool canCollect ) {
			if ( result <= 0 ) {
				return false;
			}
			var curRecord = CreateOrGetMyRecord( ownerId, buildingId, canCollect );
			if ( result <= curRecord.Result ) {
				return false;
			}
			curRecord.Result = result;
			curRecord.TimeStamp = timestamp;
			curRecord.Place = place;
			m_manager.UpdateProfile( );
			return true;
		}

		/// <summary>
		/// Updates the result and timestamp separately. A newer timestamp is stored even when the
		/// result does not improve, while the place changes only together with a better result. The
		/// profile is saved only if either value changed.
		/// </summary>
		public bool UpdateMyRecord( string ownerId, string buildingId, float result, int place, DateTime timestamp, bool canCollect ) {
			var wasUpdated = false;
			var curRecord = CreateOrGetMyRecord( ownerId, buildingId, canCollect );
			if ( result > curRecord.Result ) {
				curRecord.Result = result;
				curRecord.Place = place;
				wasUpdated = true;
			}
			if ( timestamp > curRecord.TimeStamp ) {
				curRecord.TimeStamp = timestamp;
				wasUpdated = true;
			}
			if ( wasUpdated ) {
				m_manager.UpdateProfile( );
			}
			return wasUpdated;
		}

		/// <summary>
		/// Checks for the record by BuildingUID and then removes it. An owner table left empty is
		/// dropped too, so lookups never find empty tables. The call does nothing when the record
		/// is absent.
		/// </summary>
		public void RemoveMyRecord( string ownerId, UPMyRecord myRecord ) {
			var table = Profile.MyRecordsTables.GetObjectByIdentifier( ownerId );
			if ( table != null && table.Records.IsObjectExists( myRecord.BuildingUID ) ) {
				table.Records.RemoveObject( myRecord );
				if ( table.Records.Objects.Length == 0 ) {
					Profile.MyRecordsTables.RemoveObject( table );
				}
				m_manager.UpdateProfile( );
			}
		}

		/// <summary>
		/// Builds entries from the friend's table, using each row's index as its place, and notes
		/// the player's own row. If the player's stored record is newer, or the table has no own
		/// row, that row is swapped for the stored one. The list is then sorted by result in
		/// descending order, cut to MAX_RECORDS and renumbered, and friendHasOutdatedTable is set.
		/// Otherwise the entries are the table unchanged.
		/// </summary>
		public MergeRecordsTableWithMyRecordResult MergeRecordsTableWithMyRecord( UPUser owner, UPRecordsProperty records ) {
			IxleNor.Debug.Assert( owner != null, "owner is null" );
			IxleNor.Debug.Assert( records != null, "records is null" );
			IxleNor.Debug.Assert( GetRecordsProperty( owner, records.BuildingUID ) != null, "Records building must belong to owner" );
			var retVal = new MergeRecordsTableWithMyRecordResult( );
			var ownerId = owner.UserId;
			var recordsBuildingUID = records.BuildingUID;
			var myId = m_manager.GetUserID( );
			var myName = Profile.Name;
			// Создаем RecordEntry для чужий записей, которые уже лежат в табличке
			var workList = new List<RecordEntry>( );
			var oldEntry = ( RecordEntry )null;
			var i = 0;
			foreach ( var record in records.Records.Objects ) {
				var entry = new RecordEntry( ownerId, recordsBuildingUID, record, i );
				workList.Add( entry );
				if ( record.UserId == myId ) {
					IxleNor.Debug.Assert( oldEntry == null, "There should be only one my old entry" );
					oldEntry = entry;
					// Both places start at the existing row so that, when no re-ranking happens,
					// the result reports an unchanged place.
					retVal.myOldPlace = entry.Place;
					retVal.myNewPlace = entry.Place;
				}
				++i;
			}
			// если есть сохранённая не устаревшая запись в MyRecords, то ее тоже добавляем в список 
			var myEntry = GetMyRecord( ownerId, recordsBuildingUID );
			if ( myEntry != null ) {
				var previousEntry = new RecordEntry( ownerId, myId, myName, myEntry );
				IxleNor.Debug.Assert( oldEntry == null || previousEntry.TimeStamp >= oldEntry.TimeStamp, "MyRecords entry must have newer or same timestamp as entry in RecordsProperty" );
				// Equal timestamps mean the friend's table already holds this result, so nothing
				// is re-ranked. When oldEntry is null, Remove(null) finds nothing and leaves the
				// list as it is.
				if ( oldEntry == null || previousEntry.TimeStamp > oldEntry.TimeStamp ) {
					workList.Remove( oldEntry );
					workList.Add( previousEntry );
					// OrderByDescending is stable, so on equal results the appended own entry
					// ranks below existing rows and can be cut off by Take.
					var sortedEntries = workList.OrderByDescending( entry => entry.Result ).Take( UPRecordsProperty.MAX_RECORDS ).ToArray( );
					var place = 0;
					// Reset so that an own entry dropped by the cut is reported as having no
					// place.
					retVal.myNewPlace = MergeRecordsTableWithMyRecordResult.NO_PLACE;
					foreach ( var sortedEntry in sortedEntries ) {
						sortedEntry.Place = place;
						if ( ReferenceEquals( sortedEntry, previousEntry ) ) {
							retVal.myNewPlace = place;
							retVal.myNewPoints = sortedEntry.Result;
							retVal.timestamp = sortedEntry.TimeStamp;
							retVal.friendHasOutdatedTable = true;
						}
						++place;
					}
					retVal.entries = sortedEntries;
				}
			}
			// Reached when there is no stored record or it is not newer; the table's original
			// order and places are kept.
			if ( retVal.entries == null ) {
				retVal.entries = workList.ToArray( );
			}
			return retVal;
		}
	}

	/// <summary>
	/// One row of a records table. It is built from explicit values, from a table record with its
	/// index as the place, or from the player's stored record, which keeps its saved place.
	/// </summary>
	public class RecordEntry {
		public RecordEntry( string ownerId, string recordBuildingUID, string userId, string userName, float result, DateTime timestamp, int place ) {
			OwnerId = ownerId;
			RecordBuildingUID = recordBuildingUID;
			UserId = userId;
			UserName = userName;
			Result = result;
			TimeStamp = timestamp;
			Place = place;
		}

		public RecordEntry( string ownerId, string buildingId, UPRecord record, int place ) {
			OwnerId = ownerId;
			RecordBuildingUID = buildingId;
			UserId = record.UserId;
			UserName = record.UserName;
			Result = record.Result;
			TimeStamp = record.TimeStamp;
			Place = place;
		}

		public RecordEntry( string ownerId, string myId, string myName, UPMyRecord record ) {
			OwnerId = ownerId;
			RecordBuildingUID = record.BuildingUID;
			UserId = myId;
			UserName = myName;
			Result = record.Result;
			TimeStamp = record.TimeStamp;
			Place = record.Place;
		}

		public string OwnerId { get; private set; }

		public string RecordBuildingUID { get; private set; }

		public string UserId { get; private set; }

		public string UserName { get; private set; }

		public float Result { get; private set; }

		public DateTime TimeStamp { get; private set; }

		/// <summary>
		/// The only property with a public setter, so the merge can renumber places after sorting.
		/// </summary>
		public int Place { get; set; }

		public override string ToString( ) {
			return string.Format( @"[RecordEntry: OwnerId={0}, RecordBuildingUID={1}, UserId={2}, UserName={3}, Result={4}, TimeStamp={5}, Place={6}]", OwnerId, RecordBuildingUID, UserId, UserName, Result, TimeStamp, Place );
		}
	}

	/// <summary>
	/// Result of a merge, where NO_PLACE means the player is not in the table; ToString prints "no"
	/// for such places.
	/// </summary>
	public class MergeRecordsTableWithMyRecordResult {
		public const int NO_PLACE = int.MaxValue;
		public RecordEntry[] entries = null;
		public int myOldPlace = NO_PLACE;
		public int myNewPlace = NO_PLACE;
		public float myNewPoints;
		public DateTime timestamp;
		public bool friendHasOutdatedTable;

		public override string ToString( ) {
			return string.Format( "[MergeRecordsTableWithMyRecordResult] entries:{0},\nmyOldPlace:{1},\nmyNewPlace:{2},\nmyNewPoints:{3},\nfriendHasOutdatedTable:{4}",
				entries.ElementsToString( ), myOldPlace != NO_PLACE ? myOldPlace.ToString( ) : "no",
				myNewPlace != NO_PLACE ? myNewPlace.ToString( ) : "no", myNewPoints.ToString( ), friendHasOutdatedTable.ToString( ) );
		}
	}
}
