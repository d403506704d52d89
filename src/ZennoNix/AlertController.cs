/*
 * Non-cached controller whose freshly built dialog is passed to the display as an alert when a
 * display is set.
 */
using iGUI;

namespace ZennoNix {
	public class AlertController <T> : NonCachedDialogController <T> where T : SmartObjectBase, IDismissableDialog
	{
		public AlertController( IDialogDisplay dialogDisplay )
			: base( dialogDisplay )
		{
		}
		
		protected override void ShowDialogInDialogDisplay ()
		{
			if( m_dialogDisplay != null )
				m_dialogDisplay.ShowAlert( m_dialog );
		}
	}
}
