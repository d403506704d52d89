namespace iGUI
{
	/// <summary>A dialog that a dialog display shows and hides through its root element.</summary>
	public interface IDialog
	{
		iGUIElement GetRootElement();
		void OnShow();
		void OnHide();
	}
}
