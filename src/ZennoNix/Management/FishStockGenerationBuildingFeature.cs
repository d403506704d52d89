using System;
using ZennoNix.UserProfile;

namespace ZennoNix.Management
{
    /// <summary>
    /// A lake building may bring a large stock of an abundant fish of its lake. The chance grows
    /// with the days since the lake's last stock and is rolled once an hour while on the site.
    /// </summary>
    public class FishStockGenerationBuildingFeature : BaseBuildingFeature
    {
        public static readonly TimeSpan CHECK_PERIOD = TimeSpan.FromHours(1);

        private SiteViewController m_siteView;
        private ManagementGUIDirector m_guiDirector;
        private DateTime m_nextCheck = DateTime.MinValue;

        public FishStockGenerationBuildingFeature(MOBuilding building, SiteViewController siteView, ManagementGUIDirector guiDirector)
            : base(building)
        {
            m_siteView = siteView;
            m_guiDirector = guiDirector;
        }

        public override void Update()
        {
            if (Building.VisitorMode || MainTimer.Now < m_nextCheck)
            {
                return;
            }
            m_nextCheck = MainTimer.Now + CHECK_PERIOD;
            UserProfileManager profileManager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
            UPLake lake = profileManager.Buildings.GetLakeOfBuilding(Building.BuildingState);
            if (lake == null)
            {
                return;
            }
            foreach (UPLargeStockOfFishes stock in profileManager.Lakes.CheckGenerateLargeStockOfFish(Building.BuildingState))
            {
                profileManager.BeginUpdate();
                lake.LastFishStock = MainTimer.Now;
                profileManager.Inventory.AddItem(stock);
                profileManager.EndUpdate();
                m_siteView.CreateFlyingText(Building.GetBoundsCenter(), null, String.Format("+{0} {1}", stock.Count, Localization.Translate(stock.Species.XmlModel.Name)));
                m_guiDirector.Messages.ShowAlert(Localization.Translate("IDS_ALERT_LARGE_STOCK_OF_FISH", Localization.Translate(stock.Species.XmlModel.Name)));
            }
        }
    }
}
