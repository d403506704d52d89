using System.Collections.Generic;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Bait cell data provider, used by inventory and shop
    /// </summary>
    public class BaitsDataProvider : IItemCellDataProvider
    {
        private Baits                                       m_baits;
        /// <summary>
        /// Only controls whether the pack size row is added to GetParams.
        /// </summary>
        private bool                                        m_displayPackSize;

        /// <summary>
        /// Constructors, injects Baits instance and flag indicating if pack size (really number of bites) should be included in parameters list
        /// </summary>
        /// <param name="baits">Baits instance</param>
        /// <param name="displayPackSize">Flag indicating if pack size should be added to parameter list</param>
        public BaitsDataProvider( Baits baits, bool displayPackSize )
        {
            m_baits = baits;
            m_displayPackSize = displayPackSize;
        }

        /// <summary>
        /// Gets name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return m_baits.XmlModel.Title;
        }

        /// <summary>
        /// Gets msg params
        /// </summary>
        /// <returns>Msg params</returns>
        public iGUI.ItemParameterGUI[] GetParams()
        {
            List<iGUI.ItemParameterGUI> returnedParams = new List<iGUI.ItemParameterGUI>();

            // With the flag off, an empty array is returned, not null.
            if( m_displayPackSize )
            {
                // Number is passed as the format argument of the localized pack size text.
                returnedParams.Add(new iGUI.ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_PACK_SIZE", m_baits.XmlModel.Number)));
            }
            return returnedParams.ToArray();
        }

        /// <summary>
        /// Gets details (fish species for the baits)
        /// </summary>
        /// <returns>Details</returns>
        public iGUI.ItemParameterGUI[] GetDetails()
        {
            // Details list the fish species these baits are for.
            return ShopAndInventoryHelper.GetFishDetailsForBaitsOrLures(m_baits.FishSpecies);
        }

        /// <summary>
        /// Gets entity cost (amount and currency)
        /// </summary>
        /// <param name="amount">Cost amount</param>
        /// <param name="currency">Cost currency</param>
        public void GetCost(out int amount, out iGUI.Currency currency)
        {
            // Amount and currency both come from the XML cost through the shared helper.
            ShopAndInventoryHelper.ExtractCost(m_baits.XmlModel.Cost, out amount, out currency);
        }

        /// <summary>
        /// Gets unlock conditions
        /// </summary>
        /// <returns>Unlock conditions</returns>
        public UnlockConditionVariants GetUnlockConditions()
        {
            return m_baits.UnlockConditionVariants;
        }

        /// <summary>
        /// Gets image asset
        /// </summary>
        /// <returns>Image asset</returns>
        public ZennoNix.Catalog.XMLModel.Asset GetImageAsset()
        {
            // Cells use this asset first and fall back to GetImageTexture only when it is null.
            return m_baits.XmlModel.Image;
        }

        /// <summary>
        /// Gets custom image (if not used asset is null)
        /// </summary>
        /// <returns></returns>
        public Texture2D GetImageTexture()
        {
            // Always null. If the XML image is also null, the cell gets a null texture.
            return null; //Default implementation
        }

        /// <summary>
        /// Info about caviar
        /// </summary>
        /// <returns>Is caviar - true and false otherwise</returns>
        public bool DisplayCaviar()
        {
            // Baits never show the roe icon.
            return false; //Default implementation
        }

        /// <summary>
        /// Determines if item cell should be given a broken icon
        /// </summary>
        /// <returns></returns>
        public bool DisplayBroken()
        {
            // Baits never get the broken icon.
            return false;
        }
    }
}
