/*
 * Connects the sponsor rules in SponsorManager and the player profile to the screens built by
 * SponsorsGUIDirector; m_id serves only in log lines. SetGUIDirector must be called first: it
 * draws the top sponsor portrait and makes a click on it open the list of owned sponsors.
 * ShowNewSponsorScreen takes the next queued sponsor and offers it in a popup where both closing
 * and a completed share end in the same apply step. ShowSponsorsScreen lists owned sponsors and
 * opens a detail popup for the one clicked.
 */
using System;
using log4net;
using Newtonsoft.Json;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using IxleNor;
using iGUI;

public class SponsorsLogicHelper
{
    private SponsorsGUIDirector m_guiDirector;
    private string m_id;

    private static ILog LOG = LogManager.GetLogger(typeof(SponsorsLogicHelper));

    public SponsorsLogicHelper(string id)
    {
        m_id = id;
        LOG.Debug("SponsorsLogicHelper started: " + m_id);
    }

    public void SetGUIDirector(SponsorsGUIDirector guiDirector)
    {
        // The Show methods assert that the director is set, and SetSponsorPortrait below uses it
        // immediately.
        Debug.Assert(guiDirector != null);
        m_guiDirector = guiDirector;

        SetSponsorPortrait();

        m_guiDirector.sponsorClicked += delegate()
        {
            ShowSponsorsScreen();
        };
    }

    public bool IsNewSponsorAvailable()
    {
        return GameObjectGameSingleton<SponsorManager>.GetInstance().IsNewSponsorAvailable();
    }

    public void ShowNewSponsorScreen()
    {
        Debug.Assert(m_guiDirector != null);

        LOG.Debug("SponsorsLogicHelper(" + m_id + "):ShowNewSponsorScreen");

        // The sponsor leaves the queue here, before the player responds, so a second call shows
        // the next queued sponsor rather than this one.
        Sponsor newSponsor = GameObjectGameSingleton<SponsorManager>.GetInstance().GetNewSponsor();

        // applySponsor action
        Action<IDialog> applySponsor = delegate(IDialog newSponsorScreen)
        {
            GameObjectGameSingleton<SponsorManager>.GetInstance().ApplyNewSponsor(newSponsor);
            SetSponsorPortrait();
            m_guiDirector.HideNewSponsorScreen(newSponsorScreen);
        };

        // The item rows are what UnlockedItemsSearcher finds for this sponsor against the current
        // profile. The first callback is the popup's dismiss and the second is its share button.
        m_guiDirector.ShowNewSponsorScreen(newSponsor.XmlModel.Name, newSponsor.XmlModel.Picture, Array.ConvertAll(UnlockedItemsSearcher.SearchSponsorUnlockedItems(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile, newSponsor), delegate(BaseInventoryItem item)
        {
            return new iGUISmartPrefab_SponsorInfoPopup.SponsoredItem(item.Title, item.Image);
        }),

            delegate (IDialog newSponsorScreen) {
                applySponsor(newSponsorScreen);
            },

            delegate (IDialog newSponsorScreen) {
                // Guests get a Facebook-required alert; the popup stays open and active, and
                // nothing is applied.
                if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest())
                {
                    m_guiDirector.ShowNotFBAlert();
                    return;
                }

                // The popup is made passive while sharing runs. Each of the three outcomes below
                // either applies the sponsor or re-enables the popup.
                m_guiDirector.DisableNewSponsorScreen(newSponsorScreen);

                ZennoNix.FBDialogs.ShareingHelper.ShareNewSponsor(newSponsor, delegate()
                    {
                        applySponsor(newSponsorScreen);
                    }, delegate()
                        {
                            m_guiDirector.EnableNewSponsorScreen(newSponsorScreen);
                    }, delegate(string error)
                    {
                        // On error the message is shown first, and the popup is re-enabled only
                        // from that message's completion callback.
                        ZennoNix.FBDialogs.ShareingHelper.HandleErrorWithMessage("ShareNewSponsor", error, m_guiDirector.m_messagesGUI, delegate()
                        {
                            m_guiDirector.EnableNewSponsorScreen(newSponsorScreen);
                        });
                    });
            }
        );
    }

    public void ShowSponsorsScreen()
    {
        Debug.Assert(m_guiDirector != null);

        LOG.Debug("SponsorsLogicHelper(" + m_id + "):ShowSponsorsScreen");

        // With no owned sponsors nothing opens, so a click on the portrait has no effect.
        if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.Objects.Length == 0)
        {
            return;
        }

        m_guiDirector.ShowSponsorsScreen(Array.ConvertAll(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.Objects, (sponsor => new iGUISmartPrefab_SponsorsListPopup.SponsorDescription(sponsor.XmlModel.Name, sponsor.XmlModel.Picture, sponsor.XmlModel.id, sponsor.XmlModel.ReputationNeeded) )),
            delegate (IDialog sponsorsScreen)
            {
                m_guiDirector.HideSponsorsScreen(sponsorsScreen);
            }, delegate(IDialog sponsorsScreen, string sponsorID) {
                // The list stays disabled while the detail popup is up and is re-enabled only when
                // that popup is closed.
                m_guiDirector.DisableSponsorsScreen(sponsorsScreen);

                    // The clicked id is looked up in the catalog, not the profile, and the detail
                    // lists all items from GetSponsoredItems rather than a profile-filtered set.
                    Sponsor sponsor = CatalogManager.Shared.SponsorsManager.GetSponsor(sponsorID);

                    // Opening a sponsor's detail clears its new hint. The guard matters because
                    // MarkSponsorAsVisited asserts that the id is still flagged.
                    if (GameObjectGameSingleton<SponsorManager>.GetInstance().ShouldShowSponsorAsNew(sponsorID))
                    {
                        GameObjectGameSingleton<SponsorManager>.GetInstance().MarkSponsorAsVisited(sponsorID);
                    }
                    

                m_guiDirector.ShowSponsorInfoScreen(sponsor.XmlModel.Name, sponsor.XmlModel.Picture, Array.ConvertAll(UnlockedItemsSearcher.GetSponsoredItems(sponsor), (item => new iGUISmartPrefab_SponsorInfoPopup.SponsoredItem(item.Title, item.Image))),
                   delegate(IDialog sponsorInfoScreen)
                   {
                       m_guiDirector.HideSponsorInfoScreen(sponsorInfoScreen);
                       m_guiDirector.EnableSponsorsScreen(sponsorsScreen);
                   }
                );
            }
        );
    }
    

    private void SetSponsorPortrait()
    {
        if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.Objects.Length == 0)
        {
            m_guiDirector.HideTopSponsor();
        }
        else
        {
            // The profile's sponsors are copied into a fresh array so that the sort does not
            // reorder the profile's own array.
            Sponsor[] sponsors = new Sponsor[GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.Objects.Length];
            GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Sponsors.Objects.CopyTo(sponsors, 0);

            // Sorts descending by ReputationNeeded: sponsors needing 50, 200 and 100 sort to 200,
            // 100, 50, and the one needing 200 becomes the portrait.
            Array.Sort(sponsors, delegate(Sponsor x, Sponsor y)
            {
                return y.XmlModel.ReputationNeeded.CompareTo(x.XmlModel.ReputationNeeded);
            });

            Sponsor sponsor = sponsors[0];
            m_guiDirector.ShowTopSponsor(sponsor.XmlModel.PanelPicture);
        }
    }

    
}
