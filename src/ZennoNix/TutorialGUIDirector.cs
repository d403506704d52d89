/*
 * Owns two cached windows, a tutorial section list and an information popup, which the constructor
 * creates against the given dialog display. It turns their dialog callbacks into three plain
 * events. ShowInfo hides the list before showing the popup, ChangeInfo refills the popup in place,
 * and ShowTutorial brings the list back. TutorialLogicHelper subscribes to the events and calls
 * these methods to move between screens.
 */
using System;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix
{
	public class TutorialGUIDirector
	{
		private IDialogDisplay m_dialogDisplay;

		private CachedWindowController<iGUISmartPrefab_InformationPopup> infoScreen;
		
		private CachedWindowController<iGUISmartPrefab_TutorialPopup> tutorialScreen;
		

		public TutorialGUIDirector(IDialogDisplay dialogDisplay)
		{
			IxleNor.Debug.Assert(dialogDisplay != null);
			m_dialogDisplay = dialogDisplay;
			Init ();
		}

		private void Init()
		{
			tutorialScreen = new CachedWindowController<iGUISmartPrefab_TutorialPopup>(m_dialogDisplay);
			// Relays the clicked section index, and raises the event only when someone has
			// subscribed.
			tutorialScreen.Dialog.TutorialSectionClicked += index => {
				if (SectionClicked != null) SectionClicked (index);
			};

			infoScreen = new CachedWindowController<iGUISmartPrefab_InformationPopup>(m_dialogDisplay);
			infoScreen.Dialog.SetButtonLable(Localization.Translate ("IDS_CONTINUE"));
			// Dismissing the popup is reported as a close, separately from the continue button.
			infoScreen.Dialog.Dismissed += (iGUI.IDismissableDialog dialog) => {
				if (CloseInfoScreenClicked != null) CloseInfoScreenClicked();
			};
			infoScreen.Dialog.ContinueButtonClicked += (dialog) => {
				if (ContinueInfoScreenClicked != null) ContinueInfoScreenClicked();
			};

		}

		public event Action<int> SectionClicked;

		public event Action CloseInfoScreenClicked;

		public event Action ContinueInfoScreenClicked;

		public void ShowInfo(string title, string description, Asset infoAsset)
		{
			tutorialScreen.Hide();
			infoScreen.Show();

			// Leaves the filling to ChangeInfo, so the first show and later page changes set
			// title, description and icon in the same way.
			ChangeInfo (title, description, infoAsset);
		}

		public void ChangeInfo(string title, string description, Asset infoAsset)
		{
			infoScreen.Dialog.SetTitle (title);
			infoScreen.Dialog.SetDescription (description);
			infoScreen.Dialog.SetIcon (infoAsset);
		}

		public void HideInfo()
		{
			infoScreen.Hide ();
		}

		public void ShowTutorial()
		{
			tutorialScreen.Show();
		}
	}
}
