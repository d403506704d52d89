/*
 * Shop cell for clothes: the buy button calls BuyItem with no count and plays the buy sound, and
 * property-item locks from the shared helper are checked before unlock conditions and funds.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
    public class ClothesShopCellController : ShopItemCellController<Cloth>
    {
        public ClothesShopCellController(Cloth clothes) : base(clothes, new ClothesDataProvider(clothes))
        {
        }

        protected override void Buy()
        {
            UserProfileManager.GetInstance().Inventory.BuyItem(m_itemData);
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
        }

        protected override AdditionalLockReason[] GetAdditionalLockReasons()
        {
            return ShopAndInventoryHelper.GetAdditionalLocksForPropertyItem(m_itemData);
        }
	}
}
