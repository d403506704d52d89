/*
 * Connects a caller, named by an id used in log lines, to the WhatsNewManager queue. Once
 * SetGUIDirector has supplied a director, ShowWhatsNewScreen takes the next pending news entry and
 * asks the director to display it. Callers are expected to check ShouldShowWhatsNew before calling
 * it.
 */
using log4net;
using UnityEngine;
using ZennoNix;
using IxleNor;
using ZennoNix.UserProfile;

public class WhatsNewLogicHelper
{
    private static readonly ILog LOG = LogManager.GetLogger(typeof(WhatsNewLogicHelper));

    private ZennoNix.WhatsNewGUIDirector m_guiDirector;
    private string m_id;

    public WhatsNewLogicHelper(string id)
    {
        m_id = id;
        LOG.Debug("WhatsNewLogicHelper started: " + m_id);
    }

    public void SetGUIDirector(ZennoNix.WhatsNewGUIDirector guiDirector)
    {
        IxleNor.Debug.Assert(guiDirector != null);

        m_guiDirector = guiDirector;
    }

    public bool ShouldShowWhatsNew()
    {
        return WhatsNewManager.GetInstance().ShouldShowWhatsNew();
    }

    public void ShowWhatsNewScreen()
    {
        IxleNor.Debug.Assert(m_guiDirector != null);
        IxleNor.Debug.Assert(WhatsNewManager.GetInstance().ShouldShowWhatsNew(), "ShowWhatsNewScreen is called when there is no promo to show");

        LOG.InfoFormat("WhatsNewLogicHelper({0}):ShowWhatsNewScreen", m_id);

        // Fetching dequeues the entry, so each call shows a different one, and taking the last
        // entry makes the manager write the current app version.
        UPWhatsNewEvent newsEvent = WhatsNewManager.GetInstance().FetchWhatsNewToShown();
        m_guiDirector.ShowWhatsNew(newsEvent);
    }
}
