/*
 * Keeps one dialog across showings: it is built at construction and disabled at once, then Show
 * and Hide only enable or disable it until Destroy removes it. Cached dialogs live in a shared
 * container beside the display's container, not inside it.
 */
using iGUI;
using UnityEngine;
using System.Linq;

namespace ZennoNix {

	public abstract class CachedDialogController <T> : BaseDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public CachedDialogController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}

		public CachedDialogController( IDialogDisplay dialogDisplay, string nameOfTypeToLoadPrefab )
			: base( dialogDisplay, nameOfTypeToLoadPrefab )
		{
		}

		protected override void CreateInternal ()
		{
			if( m_dialog == null )
			{
				m_dialog = CreateDialog();
				// A fresh dialog starts disabled so it stays invisible until Show enables it.
				HideInternal();
			}
		}

		protected override void DestroyInternal ()
		{
			if( m_dialog != null )
			{
				DestroyDialog();
				m_dialog = null;
			}
		}

		protected override void ShowInternal ()
		{
			m_dialog.GetRootElement().setEnabled( true );
		}

		protected override void HideInternal ()
		{
			m_dialog.GetRootElement().setEnabled( false );
		}

		private iGUIContainer m_container;

		protected override iGUIContainer GetContainer()
		{
			if (m_container == null) 
			{
				var parentContainer = m_dialogDisplay.GetContainerToDisplay().GetParentContainer();
				// Finding the container by name lets every cached dialog under the same parent
				// share it; one is created only when none exists.
				m_container = parentContainer.GetComponentsInChildren<iGUIContainer>().FirstOrDefault(x => x.name == "CachedDialogsContainer");
				
				if( m_container == null )
				{
					m_container = parentContainer.addElement<iGUIContainer>();
					m_container.name = "CachedDialogsContainer";
					m_container.ignoreMouseOver = true;
				}
			}

			return m_container;
		}
	}

}
