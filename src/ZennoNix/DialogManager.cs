/*
 * Keeps popups and windows in two ordered lists, treating the first popup, else the first window,
 * as the active dialog, and raises VisibilityChanged after every show or hide.
 */
using System.Collections.Generic;
using iGUI;
using System;
using System.Linq;



namespace ZennoNix {
	public class DialogManager {
		
		public event Action VisibilityChanged;
		private List<IDialog> m_popups = new List<IDialog>();
		private List<IDialog> m_windows = new List<IDialog>();
		

		public enum DialogType {
            Alert,
			Popup,
			Window
		}


		public void ShowDialog(IDialog dialog, DialogType type)
		{
			if (DialogType.Popup == type)
			{
				m_popups.Add (dialog);
			}
			else if (DialogType.Alert == type)
			{
				// Alerts go in front of every popup, e.g. with popup P active, showing alert A
				// makes A active and P hidden.
				m_popups.Insert (0, dialog);
			}
			else if (DialogType.Window == type)
			{
				m_windows.Add (dialog);
			}
			OnVisibilityChanged();
		}

		public void HideDialog(IDialog dialog)
		{
            IxleNor.Debug.Assert(m_popups.Contains(dialog) || m_windows.Contains(dialog), "Dialog type - "+dialog.GetType());
            m_popups.Remove (dialog);
			m_windows.Remove (dialog);
			OnVisibilityChanged();
		}

		public IDialog ActiveDialog { 
			get
			{
				if (m_popups.Count > 0)
				{
					return m_popups[0];
				}
				else 
				
				if (m_windows.Count > 0)
				{
					return m_windows[0];
				}
				return null;
			}
		}

		public IDialog[] DisabledDialogs 
		{ 
			get
			{
				// Only the front window is kept disabled, and only while a popup covers it.
				if (m_popups.Count > 0 && m_windows.Count > 0)
				{
					return new IDialog[] { m_windows[0] };
				}
				return new IDialog[0];
			}
		}

		public IDialog[] HiddenDialogs 
		{ 
			get
			{
				// Everything else is hidden; Except also drops duplicates, and a null ActiveDialog
				// matches nothing.
				return 	m_popups.Concat(m_windows).Except(new IDialog[] { ActiveDialog }).Except(DisabledDialogs).ToArray();
 			}
		}

		private void OnVisibilityChanged()
		{
			if (VisibilityChanged != null)
			{
				VisibilityChanged();
			}
		}

	}
}
