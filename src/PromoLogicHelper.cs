/*
 * Connects PromoManager to the promo GUI. ShouldShowPromo forwards to the manager. ShowPromoScreen
 * takes the next promo from the manager's queue and has the GUI director show it; clicking details
 * raises a game event with the promo title and opens the promo URL. SetGUIDirector must be called
 * first, and ShowPromoScreen asserts that a promo is available.
 */
using ZennoNix;
using ZennoNix.UserProfile;
using UnityEngine;
using iGUI;
using ZennoNix.FBDialogs;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.Common;
using ZennoNix.Quests;
using IxleNor;

public class PromoLogicHelper
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(PromoLogicHelper));
    
    private ZennoNix.PromoGUIDirector m_guiDirector;
    private string m_id;


    public PromoLogicHelper(string id)
    {
        m_id = id;
        LOG.Debug("PromoLogicHelper started: " + m_id);
    }

    public void SetGUIDirector(ZennoNix.PromoGUIDirector guiDirector)
    {
        IxleNor.Debug.Assert(guiDirector != null);
        m_guiDirector = guiDirector;
    }
    
    public bool ShouldShowPromo()
    {
        return GameObjectGameSingleton<PromoManager>.GetInstance().ShouldShowPromo();
    }

    public void ShowPromoScreen()
    {
        IxleNor.Debug.Assert(m_guiDirector != null);
        IxleNor.Debug.Assert(GameObjectGameSingleton<PromoManager>.GetInstance().ShouldShowPromo(), "ShowPromoScreen is called when there is no promo to show");

        LOG.InfoFormat("PromoLogicHelper({0}):ShowPromoScreen", m_id);

        // FetchPromoToShown dequeues, so each call uses up one promo and that promo is not
        // returned again.
        UPPromoEvent promo = GameObjectGameSingleton<PromoManager>.GetInstance().FetchPromoToShown();

        // The click delegate captures this promo, so it opens the URL of the promo shown in this
        // window.
        m_guiDirector.ShowPromo(promo, delegate
        {
            LOG.Info("Promo url will be shown: " + promo.Url);
            GameEventsManager.SharedInstance.OnPromoDetailsWasClicked(promo.Title);
            Application.OpenURL(promo.Url);
        });
    }

    
}
