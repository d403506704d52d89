using iGUI;

namespace ZennoNix {
	/// <summary>A window made afresh on each Show and shown in the display's window slot.</summary>
	public class WindowController <T> : NonCachedDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public WindowController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}

		protected override void ShowDialogInDialogDisplay ()
		{
			if( m_dialogDisplay != null )
				m_dialogDisplay.ShowWindow( m_dialog );
		}
	}
}
