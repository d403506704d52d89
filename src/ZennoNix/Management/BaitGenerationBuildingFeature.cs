/*
 * Building feature that produces bait items on a timer. LastTimeTimer reads the last collection
 * time and the period through the IDataSource members, which map onto the building's saved bait
 * generation state and its catalog info. Update advances the timer whenever the owner calls it.
 * GatherResources spends one energy, restarts the timer and grants experience and the configured
 * baits. It then shows flying text, plays a sound and raises a game event, all between one
 * BeginUpdate and EndUpdate on the profile.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.Common;
using UnityEngine;

namespace ZennoNix.Management
{
    public class BaitGenerationBuildingFeature : BaseBuildingFeature, IResourceGenerationFeature, ITimedFeature, LastTimeTimer.IDataSource
    {
        private BaitGeneration m_baitGenerationInfo;
        private UPBaitGenerationProperty m_baitGenerationState;
        private LastTimeTimer m_timer;
        private SiteViewController m_siteView;

        public BaitGenerationBuildingFeature(MOBuilding building, SiteViewController siteView)
            : base(building)
        {
            // Both the catalog ability and the saved state must exist; each assert reports the
            // building's info and state when one of them is missing.
            m_baitGenerationInfo = building.BuildingInfo.GetAbility<BaitGeneration>();
            IxleNor.Debug.Assert(m_baitGenerationInfo != null, "Building must have bait generation feature info",
                                    "buildingInfo:{0}, buildingState:{1}", building.BuildingInfo, building.BuildingState);
            m_baitGenerationState = building.BuildingState.BaitGenerationProperty;
            IxleNor.Debug.Assert(m_baitGenerationState != null, "Building must have cbait generation feature state",
                                    "buildingInfo:{0}, buildingState:{1}", building.BuildingInfo, building.BuildingState);
            m_siteView = siteView;
            IxleNor.Debug.Assert(m_siteView != null, "siteView is null");

            m_timer = new LastTimeTimer(this);
        }

        public override void Update()
        {
            m_timer.Update();
        }

        #region ITimedFeature implementation
        public ITimerProperties Timer { get { return m_timer; } }
        #endregion

        #region IResourceGenerationFeature implementation
        public bool GatherResources()
        {
            IxleNor.Debug.Assert(!Building.VisitorMode, "Can not gather resources in visitor mode");
            // When one energy cannot be spent, nothing changes: the timer and the profile are left
            // untouched and the method returns false.
            if (GameObjectSceneSingleton<ResourceSpendController>.GetInstance().CheckCanSpendEnergy(1))
            {
                GameObjectGameSingleton<UserProfileManager>.GetInstance().BeginUpdate();
                // The int cast truncates the amount toward zero; for example, 2.9 gives 2 baits.
                int baitsGenerationAmount = (int)m_baitGenerationInfo.Amount;
                // Restarts the collection period from this moment.
                m_timer.Reset();
                GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeEnergy(-1);
                // Each collection also grants a fixed 10 experience.
                GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.AddExperience(10);
                GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.AddItem(m_baitGenerationInfo.GeneratedBaits, baitsGenerationAmount);
                string flyingText = String.Format("+{0} {1}", baitsGenerationAmount, m_baitGenerationInfo.GeneratedBaits.Title);
                m_siteView.CreateFlyingText(Building.GetBoundsCenter(), null, flyingText);
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.CollectResources);
                GameEventsManager.SharedInstance.OnBaitsWasCollectedFromBuilding();
                GameObjectGameSingleton<UserProfileManager>.GetInstance().EndUpdate();
                return true;
            }
            return false;
        }
        #endregion

        #region LastTimeTimer.IDataSource implementation

        public DateTime LastTime
        {
            get
            {
                return m_baitGenerationState.LastTime;
            }
            set
            {
                m_baitGenerationState.LastTime = value;
            }
        }

        public int PeriodSeconds
        {
            get
            {
                // CollectionPeriod is multiplied by 60 and truncated; for example, 1.5 gives 90
                // seconds and 0.99 gives 59.
                return (int)(m_baitGenerationInfo.CollectionPeriod * 60f);
            }
        }

        #endregion
    }
}
