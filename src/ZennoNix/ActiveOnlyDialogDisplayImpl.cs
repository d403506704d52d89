/*
 * Lets one dialog at a time take input over a main screen, keeping dialog order in a
 * DialogManager. Show and hide calls change the manager, whose VisibilityChanged event runs
 * UpdateDialogVisibility: the active dialog is enabled and interactive on layer 10, a window
 * covered by a popup stays visible but passive on layer 5, the rest are disabled, and the main
 * screen goes passive while any dialog is active.
 */
using log4net;
using ZennoNix;
using IxleNor;
using iGUI;
using UnityEngine;

namespace ZennoNix
{
	public class ActiveOnlyDialogDisplayImpl: IDialogDisplay
	{
		private static ILog LOG = LogManager.GetLogger(typeof(ActiveOnlyDialogDisplayImpl));
		private DialogManager m_dialogManager;
		private iGUIContainer m_mainScreen;
		private iGUIContainer m_dialogsContainer;
		private iGUIElementEnabler m_mainScreenEnabler;
		
		/// <summary>
		/// Dialogs get their own container added to the main screen's parent with order 1, so the
		/// main screen must not be a root container.
		/// </summary>
		public ActiveOnlyDialogDisplayImpl(iGUIContainer mainScreen)
		{
			m_mainScreen = mainScreen;
            m_mainScreenEnabler = m_mainScreen.GetComponent<iGUIElementEnabler> ();
            if (m_mainScreenEnabler == null)
            {
                m_mainScreenEnabler = m_mainScreen.gameObject.AddComponent<iGUIElementEnabler> ();
            }
			iGUIContainer parent = m_mainScreen.GetParentContainer ();
            IxleNor.Debug.Assert (parent != null, "MainScreen should not be root container, it should have parent");
			m_dialogsContainer = parent.addElement<iGUIContainer> (new Rect (0,0,1,1));
			m_dialogsContainer.ignoreMouseOver = true;
			m_dialogsContainer.name = "DialogsContainer";
			m_dialogsContainer.setOrder(1);
			m_dialogManager = new DialogManager();
			m_dialogManager.VisibilityChanged += HandleDialogManagerVisibilityChanged;
		}



		public void ShowWindow(IDialog windowToShow)
		{
			// Disabled first so UpdateDialogVisibility sees an enabled transition and calls OnShow
			// once; the same holds for popups and alerts.
			windowToShow.GetRootElement().enabled = false;
			m_dialogManager.ShowDialog(windowToShow, DialogManager.DialogType.Window);
		}
		
		public void ShowPopup(IDialog dialogToShow)
		{
			dialogToShow.GetRootElement().enabled = false;
			m_dialogManager.ShowDialog(dialogToShow, DialogManager.DialogType.Popup);
        }
		
		public void ShowAlert(IDialog dialogToShow)
		{
			dialogToShow.GetRootElement().enabled = false;
			m_dialogManager.ShowDialog(dialogToShow, DialogManager.DialogType.Alert);
		}

		
		public void HideDialog(IDialog dialogToHide)
		{
			LOG.Debug(string.Format ("About to hide dialog due to closing {0}", dialogToHide.GetType()));
			// OnHide is called here because after removal the dialog is in none of the lists
			// UpdateDialogVisibility walks.
			dialogToHide.OnHide();
			m_dialogManager.HideDialog(dialogToHide);
		}

		public iGUIContainer GetContainerToDisplay()
		{
			return m_dialogsContainer;
		}
		

		public IDialog GetActiveDialog()
		{
			return m_dialogManager.ActiveDialog;
		}


		private void HandleDialogManagerVisibilityChanged()
		{
			UpdateDialogVisibility();
		}

		private void UpdateDialogVisibility()
		{
			if (m_dialogManager.ActiveDialog != null)
			{
				DisableScreenInteractions();
			}
			else
			{
				EnableScreenInteractions();
			}

			if (m_dialogManager.ActiveDialog != null)
			{
				iGUIElement visibleDialog = m_dialogManager.ActiveDialog.GetRootElement();
				// OnShow runs only when the element was disabled, so a window that was merely
				// passive behind a popup does not get OnShow again when the popup closes.
				if (visibleDialog.enabled == false)
				{
					visibleDialog.setEnabled(true);
					LOG.Debug(string.Format ("About to show dialog {0}", m_dialogManager.ActiveDialog.GetType()));
					m_dialogManager.ActiveDialog.OnShow();
				}
				visibleDialog.passive = false;
				visibleDialog.setLayer(10);
			}

			if (m_dialogManager.DisabledDialogs != null)
			{
				foreach (IDialog disabledDialog in m_dialogManager.DisabledDialogs) {
					iGUIElement window = disabledDialog.GetRootElement();
					window.setEnabled(true);
					window.passive = true;
                    window.setLayer(5);
				}
			}

			foreach (IDialog hiddenDialog in m_dialogManager.HiddenDialogs) {
				iGUIElement hiddenElement = hiddenDialog.GetRootElement();
				// Checking enabled makes OnHide run once per hide, though every update walks all
				// hidden dialogs.
				if (hiddenElement.enabled)
				{
					hiddenElement.setEnabled(false);
					LOG.Debug(string.Format ("About to hide dialog due to another window {0}", hiddenDialog.GetType()));
					hiddenDialog.OnHide();
				}
			}
		}

		private void DisableScreenInteractions()
		{
			m_mainScreenEnabler.SetPassive (true);
		}

		private void EnableScreenInteractions()
		{
			m_mainScreenEnabler.SetPassive (false, .05f);
		}
			
	}
}
