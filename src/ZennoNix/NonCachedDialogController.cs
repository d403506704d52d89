/*
 * Builds its dialog only when shown and removes it from its container on every hiding, so each
 * showing gets a fresh prefab instance.
 */
using iGUI;
using UnityEngine;

namespace ZennoNix {

	public abstract class NonCachedDialogController <T> : BaseDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public NonCachedDialogController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}

		public NonCachedDialogController( IDialogDisplay dialogDisplay, string nameOfTypeToLoadPrefab )
			: base( dialogDisplay, nameOfTypeToLoadPrefab )
		{
		}


		/// <summary>
		/// Nothing is built at construction; the dialog is created lazily in ShowInternal.
		/// </summary>
		protected override void CreateInternal ()
		{
		}

		protected override void DestroyInternal ()
		{
			// Destroy reuses the hide path, removing the dialog if one currently exists.
			this.HideInternal();
		}

		protected override void ShowInternal ()
		{
			if( m_dialog == null )
			{
				m_dialog = CreateDialog();
				m_dialog.GetRootElement().setEnabled( true );
			}
		}

		protected override void HideInternal ()
		{
			if( m_dialog != null )
			{
				DestroyDialog();
				m_dialog = null;
			}
		}
	}

}
