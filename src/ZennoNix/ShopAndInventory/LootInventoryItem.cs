/*
 * Adapts a UPLoot entry to the inventory cell interfaces. It reports as countable using the loot's
 * count and can be neither sold nor used. Its title and image asset come from the loot item's
 * catalog XML model. The parameter list holds a single localized pack-size line built from the
 * count, while details, unlock conditions and texture are returned as null.
 */
using System;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace ZennoNix.ShopAndInventory
{
	using XmlModel = ZennoNix.Catalog.XMLModel;

	/// <summary>
	/// Loot inventory item.
	/// </summary>
	public class LootInventoryItem : IItemCellDataProvider, ICustomInventoryItem
	{
	    private UPLoot m_loot;

		public LootInventoryItem(UPLoot loot)
		{
		    m_loot = loot;
		}
        #region ICustomInventoryItem implementation

	    public bool IsCountable()
	    {
	        return true;
	    }

	    public int GetCount()
	    {
	        return m_loot.Count;
	    }

	    public bool IsSellable()
	    {
	        return false;
	    }

	    public void GetSellPrice(int count, out int amount, out Currency currency)
	    {
	        amount = 0;
		    // Gives zero Experience, which matches IsSellable returning false.
		    currency = Currency.Experience;
	    }

	    public bool IsUsable()
	    {
	        return false;
	    }

	    public bool CanUse()
	    {
	        return false;
	    }

	    public string GetName()
	    {
	        return m_loot.LootItem.XmlModel.Title;
	    }

	    public ItemParameterGUI[] GetParams()
	    {
	        // GetCount is passed as the format argument of the pack-size string, so a count of 5
	        // fills it with 5.
	        return new ItemParameterGUI[] {new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_PACK_SIZE", GetCount()))};
	    }

	    public ItemParameterGUI[] GetDetails()
	    {
		    return null;
	    }

	    public void GetCost(out int amount, out Currency currency)
	    {
	        throw new NotImplementedException();
	    }

	    public UnlockConditionVariants GetUnlockConditions()
	    {
	        return null;
	    }

	    public Asset GetImageAsset()
	    {
		    return m_loot.LootItem.XmlModel.Image;
	    }

	    public UnityEngine.Texture2D GetImageTexture()
	    {
	        return null;
	    }

	    public bool DisplayCaviar()
	    {
	        return false;
	    }

	    public bool DisplayBroken()
	    {
	        return false;
	    }

	    #endregion
	}
}
