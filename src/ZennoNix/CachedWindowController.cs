/*
 * Cached controller that passes its kept dialog to the display as a window on each showing; hiding
 * just disables it again.
 */
using iGUI;
using UnityEngine;

namespace ZennoNix {
	public class CachedWindowController <T> : CachedDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public CachedWindowController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}

		public CachedWindowController( IDialogDisplay dialogDisplay, string nameOfTypeToLoadPrefab )
			: base( dialogDisplay, nameOfTypeToLoadPrefab )
		{
		}

		protected override void ShowDialogInDialogDisplay ()
		{
			if( m_dialogDisplay != null )
				m_dialogDisplay.ShowWindow( m_dialog );
		}
	}

}
