/*
 * Shop cell for resource packs, which serve as their own data provider; buying calls the pack's
 * own Buy instead of the inventory, then plays the sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class ResourcePackShopCellController : ShopItemCellController<ResourcePack> 
	{
        public ResourcePackShopCellController( ResourcePack resourcePack ) : base( resourcePack, resourcePack ) 
		{
		}

		protected override void Buy()
		{
            m_itemData.Buy();
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
        }
	}
}
