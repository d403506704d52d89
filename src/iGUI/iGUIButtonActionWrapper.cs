namespace iGUI
{
	/// <summary>Adds a click action to a button after the ones it already has, so every subscriber runs in order.</summary>
	public static class iGUIButtonActionWrapper
	{
		public static void WrapButtonClickCallback(this iGUIButton button, iGUIEventCallback callback)
		{
			button.clickCallback += callback;
		}
	}
}
