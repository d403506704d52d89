/*
 * Decides, at fixed intervals, which catalog sponsors a logged-in player newly attracts, and
 * queues them to be presented. Init runs on each user login. It clears the queue and the hint list
 * and rebuilds the candidate list from catalog sponsors the profile lacks. Update moves winning
 * candidates into the queue once per check period. Callers then poll IsNewSponsorAvailable, take a
 * sponsor with GetNewSponsor and add it with ApplyNewSponsor, which also flags its id as new until
 * MarkSponsorAsVisited is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZennoNix;
using ZennoNix.Catalog;
using IxleNor;

public class SponsorManager : GameObjectGameSingleton<SponsorManager>
{
    private Queue<Sponsor> m_newSponsors;
    private DateTime m_lastCheck;
    private List<Sponsor> m_potentialSponsors;
    private TimeSpan m_checkPeriod;
    private List<string> m_sponsorsShownWithHintNew;

    private static ILog LOG = LogManager.GetLogger(typeof(SponsorManager));

    public SponsorManager()
    {
        
    }

    protected override void InitSingletonInstance()
    {
        // The constant is parsed as a TimeSpan string, so a value such as "00:05:00" sets five
        // minutes between rolls.
        m_checkPeriod = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.sponsors_check_period"));
        GameEventsManager.SharedInstance.UserLogin += Init;
    }

    private void Update()
    {
        if (GameObjectGameSingleton<UserSessionManager>.GetInstance() == null
            || !GameObjectGameSingleton<UserSessionManager>.GetInstance().IsAuthorized()
            || UserProfileManager.GetInstance() == null
            || !UserProfileManager.GetInstance().IsInitialized()
        )
            return;

        // Init sets m_lastCheck to DateTime.MinValue, so the first authorized call after login
        // rolls at once.
        if (DateTime.Now.Ticks - m_lastCheck.Ticks > m_checkPeriod.Ticks)
        {
            m_lastCheck = DateTime.Now;

            int reputation = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Reputation;

            List<Sponsor> newSponsors = new List<Sponsor>();
            foreach (Sponsor sponsor in m_potentialSponsors)
            {
                if (reputation > sponsor.XmlModel.ReputationNeeded)
                {
                    // With int bounds, Range returns 0 to 499, so the chance is the reputation
                    // surplus out of 500. Reputation 120 against 20 needed gives 100 of 500, a 20%
                    // chance per check; a surplus of 500 or more always succeeds.
                    if (UnityEngine.Random.Range(0, 500) < (reputation - sponsor.XmlModel.ReputationNeeded))
                    {
                        newSponsors.Add(sponsor);
                    }
                }
            }

            // Picks are gathered first and removed afterwards because removing from
            // m_potentialSponsors inside the first loop would break its enumeration. A removed
            // sponsor is not rolled again until the next login rebuilds the list.
            foreach (Sponsor sponsor in newSponsors)
            {
                LOG.Debug("New Sponsor is ready: " + sponsor.XmlModel.id);
                m_newSponsors.Enqueue(sponsor);
                m_potentialSponsors.Remove(sponsor);
            }
        }
    }

    public bool IsNewSponsorAvailable()
    {
        return m_newSponsors != null && m_newSponsors.Count > 0;
    }

    public Sponsor GetNewSponsor()
    {
        LOG.Debug("GetNewSponsor");

        // Dequeue throws on an empty queue, so callers check IsNewSponsorAvailable first.
        return m_newSponsors.Dequeue();
    }

    public void ApplyNewSponsor(Sponsor sponsor)
    {
        LOG.Debug("ApplyNewSponsor");

        IxleNor.Debug.Assert(!GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.IsObjectExists(sponsor.XmlModel.id));
        GameObjectGameSingleton<UserProfileManager>.GetInstance().Sponsors.AddNewSponsor(sponsor);
        // The id stays in this in-memory list, which drives the new hint, until
        // MarkSponsorAsVisited removes it or the next login's Reset clears it.
        m_sponsorsShownWithHintNew.Add(sponsor.XmlModel.id);
    }

    public bool ShouldShowSponsorAsNew(string sponsorId)
    {
        return m_sponsorsShownWithHintNew != null && m_sponsorsShownWithHintNew.Contains(sponsorId);
    }

    public void MarkSponsorAsVisited(string sponsorId)
    {
        IxleNor.Debug.Assert(m_sponsorsShownWithHintNew.Contains(sponsorId), "Can not MarkSponsorAsVisited twice or not new");
        m_sponsorsShownWithHintNew.Remove(sponsorId);
    }

    private void Init()
    {
        LOG.Debug("SponsorManager Init");
        Reset();

        m_potentialSponsors = ContainerHelper.CreateList(Array.FindAll(CatalogManager.Shared.SponsorsManager.GetAllSponsor(), sponsor => !GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.IsObjectExists(sponsor.XmlModel.id)));

        m_lastCheck = DateTime.MinValue;
    }

    private void Reset()
    {
        m_sponsorsShownWithHintNew = new List<string>();
        m_newSponsors = new Queue<Sponsor>();
        m_potentialSponsors = null;
    }
}
