namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Base class for all cell (item) controllers.
    /// It should be used when we need to display something directly from Catalog or XmlModel
    /// It holds 'model' object of T type
    /// </summary>
    public class CellControllerBase<T> : IItemCellController
    {
        /// <summary>
        /// Returned unchanged by GetData, so callers must cast back to T.
        /// </summary>
        protected T m_data;

        public CellControllerBase(T data)
        {
            m_data = data;
        }

        #region IItemCellController interface
        public object GetData()
        {
            return m_data;
        }

        /// <summary>
        /// The default leaves the cell prefab untouched. Derived classes fill it.
        /// </summary>
        public virtual void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell)
        {
        }

        /// <summary>
        /// Not virtual and empty, so these cells never fill a details sheet.
        /// </summary>
        public void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
        }
        #endregion
    }
}
