namespace iGUI
{
	/// <summary>One line of an item's parameters or details as the shop shows it.</summary>
	public class ItemParameterGUI
	{
		public ItemParameterGUI(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}
}
