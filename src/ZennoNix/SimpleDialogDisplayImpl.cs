/*
 * Minimal display holding the container that the base controller's GetContainer builds dialogs
 * into; showing adds no presentation, and hiding removes the dialog's root element from it.
 */
using UnityEngine;
using iGUI;

namespace ZennoNix
{
	public class SimpleDialogDisplayImpl : IDialogDisplay
	{
		iGUIContainer m_container;

		public SimpleDialogDisplayImpl( iGUIContainer container )
		{
			m_container = container;
		}

		#region IDialogDisplay implementation

		/// <summary>
		/// Showing is a no-op here; visibility comes from the controller creating and enabling the
		/// dialog.
		/// </summary>
		public void ShowWindow (iGUI.IDialog windowToShow)
		{

		}

		public void ShowPopup (iGUI.IDialog dialogToShow)
		{

		}

		public void ShowAlert (iGUI.IDialog dialogToShow)
		{

		}

		public void HideDialog (iGUI.IDialog dialogToHide)
		{
			GetContainerToDisplay().removeElement ( dialogToHide.GetRootElement() );
		}

		public iGUIContainer GetContainerToDisplay ()
		{
			return m_container;
		}

		public iGUI.IDialog GetActiveDialog ()
		{
			IxleNor.Debug.Assert( false, "SimpleDialogDisplayImpl has not GetActiveDialog method" );

			return null;
		}

		#endregion
	}
}
