using iGUI;

namespace ZennoNix {
	/// <summary>A popup made afresh on each Show and shown in the display's popup slot, over the current window.</summary>
	public class PopupController <T> : NonCachedDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public PopupController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}

		protected override void ShowDialogInDialogDisplay ()
		{
			if( m_dialogDisplay != null )
				m_dialogDisplay.ShowPopup( m_dialog );
		}
	}
}
