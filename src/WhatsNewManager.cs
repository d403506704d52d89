/*
 * Game-wide singleton that checks on each user login whether the app version is new. If it is, the
 * manager requests the news list from the user session service and queues the entries; otherwise
 * it writes the current version right away. Callers drain the queue one entry at a time through
 * FetchWhatsNewToShown, and the version is written only when the last queued entry is taken.
 */
using System;
using log4net;
using System.Collections.Generic;
using ZennoNix.UserSession;
using ZennoNix.UserProfile;
using UnityEngine;

public class WhatsNewManager : GameObjectGameSingleton<WhatsNewManager>
{
    private static readonly ILog LOG = LogManager.GetLogger(typeof(WhatsNewManager));

    /// <summary>
    /// Null until a request succeeds and stays null if the request fails, so ShouldShowWhatsNew
    /// returns false in both cases.
    /// </summary>
    private Queue<UPWhatsNewEvent> m_news;

    protected override void InitSingletonInstance()
    {
        // Init is subscribed here, so it runs on every UserLogin event rather than when the
        // singleton is created.
        ZennoNix.GameEventsManager.SharedInstance.UserLogin += Init;
    }

    // Public functions
    public bool ShouldShowWhatsNew()
    {
        return m_news != null && m_news.Count > 0;
    }

    public UPWhatsNewEvent FetchWhatsNewToShown()
    {
        IxleNor.Debug.Assert(ShouldShowWhatsNew(), "Unexpected call to FetchWhatsNewToShown when there is no info to show.");

        UPWhatsNewEvent retval = m_news.Dequeue();

        if (m_news.Count == 0)
        {
            ZennoNix.AppVersion.SharedInstance.WriteCurrentVersion();
        }

        return retval;
    }

    private void Init()
    {
        LOG.Debug("WhatsNewManager Init");
        if (ZennoNix.AppVersion.SharedInstance.IsNewAppVersion()) {
            RequestWhatsNew();
        } else {
            ZennoNix.AppVersion.SharedInstance.WriteCurrentVersion();
        }
    }

    private void RequestWhatsNew()
    {
        UserSessionManager sessionManager = UserSessionManager.GetInstance();
        Action<USGetWhatsNewResult> successHandler = (result) =>
        {
            LOG.InfoFormat("GetWhatsNew success: {0} promos.", result.News.Length);
            m_news = new Queue<UPWhatsNewEvent>();
            Array.ForEach(result.News, info => { m_news.Enqueue(info); } );
        };
        Action<USGetWhatsNewError> errorHandler = (error) =>
        {
            if (error.Code == USBaseSessionalRequestError.ErrorCode.SessionExpired || error.Code == USBaseSessionalRequestError.ErrorCode.LostConnection)
                LOG.Warn("GetWhatsNew failed: " + error.ErrorDescription);
            else
            {
                LOG.Error("GetWhatsNew failed: " + error.ErrorDescription);
            }
        };

        sessionManager.GetWhatsNew(successHandler, errorHandler);
    }
}
