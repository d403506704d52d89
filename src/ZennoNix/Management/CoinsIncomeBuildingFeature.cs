/*
 * Building feature whose coin income is collected through GatherResources, with its waiting period
 * tracked by a LastTimeTimer. The timer uses this object as its data source. LastTime is read from
 * and written to the building's profile state, and PeriodSeconds comes from the catalog's
 * CoinsIncome ability. Update must be called for the timer to advance. GatherResources credits the
 * income, restarts the timer and shows the feedback.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using UnityEngine;

namespace ZennoNix.Management
{
    /// <summary>
    /// Building feature that earns coins on a timer. Collecting them gives the income and 10
    /// experience.
    /// </summary>
    public class CoinsIncomeBuildingFeature : BaseBuildingFeature, IResourceGenerationFeature, LastTimeTimer.IDataSource
    {
        private CoinsIncome m_coinsIncomeInfo;
        /// <summary>
        /// Catalog data (amount and period) and the profile's per-building state. Both are asserted
        /// present at construction.
        /// </summary>
        private UPCoinsIncomeProperty m_coinsIncomeState;
        private LastTimeTimer m_timer;
        private SiteViewController m_siteView;

        public CoinsIncomeBuildingFeature(MOBuilding building, SiteViewController siteView)
            : base(building)
        {
            m_coinsIncomeInfo = building.BuildingInfo.GetAbility<CoinsIncome>();
            IxleNor.Debug.Assert(m_coinsIncomeInfo != null, "Building must have coins income feature info");
            m_coinsIncomeState = building.BuildingState.CoinsIncomeProperty;
            IxleNor.Debug.Assert(m_coinsIncomeState != null, "Building must have coins income feature state");
            m_siteView = siteView;
            m_timer = new LastTimeTimer(this);
        }

        public override void Update()
        {
            m_timer.Update();
        }

        public ITimerProperties Timer { get { return m_timer; } }

        /// <summary>
        /// Does not check the timer itself: it credits coins on every call and always returns true.
        /// The profile changes sit inside one BeginUpdate/EndUpdate pair.
        /// </summary>
        public bool GatherResources()
        {
            IxleNor.Debug.Assert(!Building.VisitorMode, "Can not gather resources in visitor mode");
            UserProfileManager profileManager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
            profileManager.BeginUpdate();
            // A fractional IncomeAmount is truncated, e.g. 12.7 gives 12 coins. That one value is
            // used for the credit, the flying text and the event.
            int coins = (int)m_coinsIncomeInfo.IncomeAmount;
            // Restarts the timer's period before the coins and the 10 experience are credited.
            m_timer.Reset();
            profileManager.Resource.ChangeCoins(coins);
            profileManager.Resource.AddExperience(10);
            m_siteView.CreateFlyingText(Building.GetBoundsCenter(), null, String.Format("+{0}", coins));
            GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.CollectResources);
            GameEventsManager.SharedInstance.OnMoneyWasCollectedFromBuilding(Building.BuildingInfo, coins);
            profileManager.EndUpdate();
            return true;
        }

        public DateTime LastTime
        {
            get { return m_coinsIncomeState.LastTime; }
            set { m_coinsIncomeState.LastTime = value; }
        }

        /// <summary>
        /// For example, a CollectionPeriod of 2.5 gives 150 seconds; any fractional second is
        /// dropped.
        /// </summary>
        public int PeriodSeconds
        {
            // CollectionPeriod is given in minutes.
            get { return (int)(m_coinsIncomeInfo.CollectionPeriod * 60f); }
        }
    }
}
