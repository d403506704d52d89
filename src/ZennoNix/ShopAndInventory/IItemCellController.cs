namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Controls one cell of the shop or inventory list: fills the cell and its details sheet.
	/// </summary>
	public interface IItemCellController
	{
		object GetData();

		void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell);

		void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet);
	}
}
