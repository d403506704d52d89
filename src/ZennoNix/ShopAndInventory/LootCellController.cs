using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Represents loot item controller. Does not implement SetupDetailsSheet.
    /// If these methods are needed or know to be needed then implement LootShopCellController and LootInventoryCellController.
    /// </summary>
    public class LootCellController : CellControllerBase<Loot>
    {
        /// <summary>
        /// Constructor injects Loot catalog model 
        /// </summary>
        /// <param name="loot">Loot model</param>
        public LootCellController(Loot loot) : base(loot)
        {
        }

        /// <summary>
        /// Fills data in given cell prefab
        /// </summary>
        /// <param name="itemCell">Cell prefab</param>
        public override void SetupItemCell(SmartPrefab<iGUISmartPrefab_ItemObject> itemCell)
        {
            // Only the image and yellow background are set. Name, params, icon, button and click
            // action keep whatever the prefab already has.
            itemCell.Script.SetItemImage(m_data.XmlModel.Image);
            itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Yellow);
        }
    }
}
