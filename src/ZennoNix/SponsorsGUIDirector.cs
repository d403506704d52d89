/*
 * Builds and manages the sponsor popups and the sponsor portrait on the resources panel, leaving
 * every decision to callbacks the caller supplies. Popups are created in the dialog display's
 * container and filled with a name, a picture and item or sponsor rows. Their Dismissed,
 * ShareOrContinue and SponsorClicked events are forwarded to those callbacks, which receive the
 * IDialog that the matching Hide, Disable and Enable methods take back. A click on the panel's
 * portrait is re-raised as sponsorClicked.
 */
using System;
using iGUI;
using ZennoNix.Catalog;
using IxleNor;
using XMLModel = ZennoNix.Catalog.XMLModel;


namespace ZennoNix
{
    public class SponsorsGUIDirector
    {
        IDialogDisplay m_dialogDisplay;
        /// <summary>
        /// Public so that callers can pass it to the sharing error handler; unlike the other two
        /// constructor arguments it is not asserted non-null.
        /// </summary>
        public Common.MessagesGUIContainer m_messagesGUI;
        iGUISmartPrefab_SpecResourcesPanel m_resourcesPanel;


        public SponsorsGUIDirector(IDialogDisplay dialogDisplay, iGUISmartPrefab_SpecResourcesPanel resourcesPanel, Common.MessagesGUIContainer messagesGUI)
        {
            Debug.Assert(dialogDisplay != null);
            Debug.Assert(resourcesPanel != null);

            m_dialogDisplay = dialogDisplay;
            m_resourcesPanel = resourcesPanel;
            m_messagesGUI = messagesGUI;

            // This subscription is made in the constructor, before anyone can attach to
            // sponsorClicked, so the null check makes a click with no subscriber do nothing.
            m_resourcesPanel.sponsorClicked += delegate()
            {
                if (sponsorClicked != null)
                {
                    sponsorClicked();
                }
            };
        }

        public event Action sponsorClicked;

        public void HideTopSponsor()
        {
            m_resourcesPanel.HideSponsorPortrait();
        }

        public void ShowTopSponsor(XMLModel.Asset picture)
        {
            m_resourcesPanel.SetSponsorPortrait(picture);
        }

        public void ShowNewSponsorScreen(string name, XMLModel.Asset picture, iGUISmartPrefab_SponsorInfoPopup.SponsoredItem[] unlockedItems, Action<IDialog> dismissed, Action<IDialog> sponsorShared)
        {
            SmartPrefab<iGUISmartPrefab_SponsorInfoPopup> newSponsorScreen = SmartPrefab<iGUISmartPrefab_SponsorInfoPopup>.Create(m_dialogDisplay.GetContainerToDisplay());
            // The share style is what sets this new-sponsor popup apart from the plain info popup
            // that ShowSponsorInfoScreen builds from the same prefab.
            newSponsorScreen.Script.SetShareStyle();
            newSponsorScreen.Script.SetInfo(name, picture);
            newSponsorScreen.Script.AddItems(unlockedItems);
            newSponsorScreen.Script.Dismissed += delegate (IDialog sender)
            {
                dismissed(sender);
            };
            // ShareOrContinue is forwarded as sponsorShared; what that means is up to the caller.
            newSponsorScreen.Script.ShareOrContinue += delegate(IDialog sender)
            {
                sponsorShared(sender);
            };

            m_dialogDisplay.ShowPopup(newSponsorScreen.Script);
        }

        public void HideNewSponsorScreen(IDialog sponsorScreen)
        {
            Debug.Assert(sponsorScreen != null);
            
            // HideDialog is followed by removing the root element from its parent, which takes the
            // popup out of the element hierarchy.
            m_dialogDisplay.HideDialog(sponsorScreen);
            sponsorScreen.GetRootElement().RemoveFromParent();
            sponsorScreen = null;
        }

        // prevents all action after screen, disable fb popup
        public void DisableNewSponsorScreen(IDialog sponsorScreen)
        {
            Debug.Assert(sponsorScreen != null);

            // Uses passive where DisableSponsorsScreen uses enabled; EnableNewSponsorScreen is its
            // exact reverse.
            sponsorScreen.GetRootElement().passive = true;
        }

        public void EnableNewSponsorScreen(IDialog sponsorScreen)
        {
            Debug.Assert(sponsorScreen != null);

            sponsorScreen.GetRootElement().passive = false;
        }

        public void ShowSponsorInfoScreen(string name, XMLModel.Asset picture, iGUISmartPrefab_SponsorInfoPopup.SponsoredItem[] unlockingItems, Action<IDialog> dismissed)
        {
            SmartPrefab<iGUISmartPrefab_SponsorInfoPopup> sponsorInfoScreen = SmartPrefab<iGUISmartPrefab_SponsorInfoPopup>.Create(m_dialogDisplay.GetContainerToDisplay());
            sponsorInfoScreen.Script.SetInfo(name, picture);
            sponsorInfoScreen.Script.AddItems(unlockingItems);
            // The info popup's dismiss and continue buttons both end in the same dismissed
            // callback, so the popup has only one outcome.
            sponsorInfoScreen.Script.Dismissed += delegate(IDialog sender)
            {
                dismissed(sender);

            };
            sponsorInfoScreen.Script.ShareOrContinue += delegate(IDialog sender)
            {
                dismissed(sender);
            };
        }

        public void HideSponsorInfoScreen(IDialog sponsorScreen)
        {
            Debug.Assert(sponsorScreen != null);
            // Removes the root element straight from the display container without calling
            // HideDialog, unlike the other two Hide methods.
            m_dialogDisplay.GetContainerToDisplay().removeElement(sponsorScreen.GetRootElement());
        }


        public void ShowSponsorsScreen(iGUISmartPrefab_SponsorsListPopup.SponsorDescription[] sponsors, Action<IDialog> dismissed, Action<IDialog, string> sponsorClicked)
        {
            var sponsorsScreen = SmartPrefab<iGUISmartPrefab_SponsorsListPopup>.Create(m_dialogDisplay.GetContainerToDisplay());
            // Each row asks SponsorManager whether to use the row with the new hint or the plain
            // row, so the hints reflect the flags as they stand when the list opens.
            foreach (var sponsor in sponsors)
            {
                if (GameObjectGameSingleton<SponsorManager>.GetInstance().ShouldShowSponsorAsNew(sponsor.sponsorID))
                {
                    sponsorsScreen.Script.AddSponsorWithNewHint(sponsor);
                }
                else
                {
                    sponsorsScreen.Script.AddSponsor(sponsor);
                }
            }

            sponsorsScreen.Script.Dismissed += delegate(IDialog sender)
            {
                dismissed(sender);
            };

            sponsorsScreen.Script.SponsorClicked += delegate(IDialog sender, string sponsorID)
            {
                sponsorClicked(sender, sponsorID);
            };

            m_dialogDisplay.ShowPopup(sponsorsScreen.Script);
        }

        public void HideSponsorsScreen(IDialog sponsorsScreen)
        {
            Debug.Assert(sponsorsScreen != null);
            
            m_dialogDisplay.HideDialog(sponsorsScreen);
            sponsorsScreen.GetRootElement().RemoveFromParent();
            sponsorsScreen = null;
        }



        public void DisableSponsorsScreen(IDialog sponsorsScreen)
        {
            Debug.Assert(sponsorsScreen != null);

            // Uses enabled, not passive as the new-sponsor popup does; EnableSponsorsScreen
            // reverses it.
            sponsorsScreen.GetRootElement().enabled = false;
        }

        public void EnableSponsorsScreen(IDialog sponsorsScreen)
        {
            Debug.Assert(sponsorsScreen != null);

            sponsorsScreen.GetRootElement().enabled = true;
        }


        public void ShowNotFBAlert()
        {
            m_messagesGUI.ShowFacebookRequiredDialog();
        }
    }
}
