/*
 * Runs a day-long competition on a records building through a LastTimeTimer, which reads its start
 * time from the building's saved records state and writes it back there. Update has to keep being
 * called for the timer to advance. GatherResources is the tap: for the owner it restarts the
 * competition, and for anyone it then opens the records screen.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace ZennoNix.Management
{
    /// <summary>
    /// A records building holds a competition for a day. A tap opens its table; once the day is
    /// over, the owner's tap closes it and a new competition starts with an empty table.
    /// </summary>
    public class RecordsBuildingFeature : BaseBuildingFeature, IResourceGenerationFeature, LastTimeTimer.IDataSource
    {
        /// <summary>
        /// One day in seconds: 24 × 60 × 60 = 86400, which PeriodSeconds hands to the timer.
        /// </summary>
        public const int COMPETITION_PERIOD_SECONDS = 24 * 60 * 60;

        private LastTimeTimer m_timer;

        public RecordsBuildingFeature(MOBuilding building, SiteViewController siteView)
            : base(building)
        {
            RecordsInfo = building.BuildingInfo.GetAbility<RecordsUnlock>();
            RecordsState = building.BuildingState.RecordsProperty;
            IxleNor.Debug.Assert(RecordsInfo != null && RecordsState != null, "Building must have records feature info and state");
            m_timer = new LastTimeTimer(this);
        }

        public RecordsUnlock RecordsInfo { get; private set; }
        public UPRecordsProperty RecordsState { get; private set; }

        public override void Update()
        {
            m_timer.Update();
        }

        public ITimerProperties Timer { get { return m_timer; } }

        /// <summary>
        /// Only the owner restarts the competition: the timer is reset, the table is emptied and
        /// the profile is saved so the empty table persists. A visitor only sees the screen.
        /// Returns true only when a restart happened.
        /// </summary>
        public bool GatherResources()
        {
            bool restarted = false;
            if (!Building.VisitorMode)
            {
                m_timer.Reset();
                RecordsState.Records.Clear();
                GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
                restarted = true;
            }
            GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().ShowRecordsScreen(Building, this);
            return restarted;
        }

        public DateTime LastTime
        {
            get { return RecordsState.LastTime; }
            set { RecordsState.LastTime = value; }
        }

        public int PeriodSeconds
        {
            get { return COMPETITION_PERIOD_SECONDS; }
        }
    }
}
