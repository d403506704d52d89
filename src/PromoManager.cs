/*
 * Fetches promos from the session manager on each login and keeps a queue of the promos to show. A
 * promo is skipped if it fails the profile's country filter or the running platform's filter.
 * Active, non-default promos are queued in server order. Only when none qualify is a default promo
 * considered. FetchPromoToShown dequeues one promo at a time, and a failed request leaves the
 * queue unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxleNor;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;

public class PromoManager : GameObjectGameSingleton<PromoManager>
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(PromoManager));

    private Queue<UPPromoEvent> m_promos;
    private Queue<UPPromoEvent> m_disabledPromos;

    protected override void InitSingletonInstance()
    {
        GameEventsManager.SharedInstance.UserLogin += Init;
    }

    public bool ShouldShowPromo()
    {
        // The queue is null until the first successful GetPromos response, so this returns false
        // before then.
        return m_promos != null && m_promos.Count > 0;
    }

    public UPPromoEvent FetchPromoToShown()
    {
        IxleNor.Debug.Assert(ShouldShowPromo(), "Unexpected call to FetchPromoToShown when there is no promo to show.");
        return m_promos.Dequeue();
    }
    
    private void Init()
    {
        LOG.Debug("PromoManager Init");

        UserSessionManager sessionMgr = GameObjectGameSingleton<UserSessionManager>.GetInstance();

        Action<USGetPromosResult> successHandler =
            (result) =>
            {
            LOG.InfoFormat("GetPromos success: {0} promos.", result.Promos.Length);

            // Each successful response replaces the queue, discarding any promo left over from an
            // earlier login.
            m_promos = new Queue<UPPromoEvent>();
            foreach(UPPromoEvent promo in result.Promos)
            {
                // The checks run in order: country, then platform, then active and non-default. A
                // promo is logged only for the first filter it fails.
                if (!promo.IsCountryFiltersFittedBy(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Country))
                {
                    LOG.InfoFormat("Promo action for not our country will be skipped: {0}", promo.ID);
                }
                else if(!promo.IsPlatformFiltersFittedBy(Application.platform))
                {
                    LOG.InfoFormat("Promo action for not our platform will be skipped: {0}", promo.ID);
                }
                else if(promo.IsActive && !promo.IsDefaultAction)
                {
                    LOG.InfoFormat("Promo will be shown: {0}", promo);
                    m_promos.Enqueue(promo);
                }
            }
            if (m_promos.Count == 0)
            {
                // Array.Find returns the first default promo in the full response without applying
                // the country or platform filters. If that promo is inactive, nothing is queued
                // even when a later default promo is active.
                UPPromoEvent defaultPromo = Array.Find(result.Promos, promo => promo.IsDefaultAction);
                if(defaultPromo != null && defaultPromo.IsActive)
                {
                    LOG.InfoFormat("Default promo will be shown: {0}", defaultPromo);
                    m_promos.Enqueue(defaultPromo);
                }
            }
        };
        
        Action<USGetPromosError> failureHandler = 
        (error) =>
        {
            // The same warning/error split as the tournament requests applies. A failure never
            // touches m_promos, so it stays null if no request has succeeded.
            if(error.Code != USGetPromosError.ErrorCode.SessionExpired && error.Code != USGetPromosError.ErrorCode.LostConnection)
            {
                LOG.Error("GetPromos failed: " + error.ErrorDescription);
            }
            else
            {
                LOG.Warn("GetPromos failed: " + error.ErrorDescription);
            }
        };

        sessionMgr.GetPromos(successHandler, failureHandler);
    }
}
