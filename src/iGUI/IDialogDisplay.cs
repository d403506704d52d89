namespace iGUI
{
	/// <summary>Where and how dialogs are shown: windows, popups over them, alerts over all.</summary>
	public interface IDialogDisplay
	{
		void ShowWindow(IDialog windowToShow);
		void ShowPopup(IDialog dialogToShow);
		void ShowAlert(IDialog dialogToShow);
		void HideDialog(IDialog dialogToHide);
		iGUIContainer GetContainerToDisplay();
	}
}
