/*
 * Describes a shop offer of Amount units of one currency sold for Price units of another, and
 * exposes it to the UI as an item cell. All four values are set once in the constructor and are
 * read-only afterwards. GetCost returns the price pair, and the single parameter line shows the
 * amount.
 */
using System;
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Base class for a pack of resources.
	/// </summary>
	/// <remarks>Note: This is a base class for coins/money/experience/reputation pack.</remarks>
	public class ResourcePack : IItemCellDataProvider
	{
		public ResourcePack(int amount, Currency resourceCurrency, int price, Currency priceCurrency)
		{
		    Amount = amount;
		    ResourceCurrency = resourceCurrency;

		    Price = price;
		    PriceCurrency = priceCurrency;
		}

		public int Amount
		{
			get; private set;
		}

		public Currency ResourceCurrency
		{
			get; private set;
		}

		public int Price 
		{
			get; private set;
		}

		public Currency PriceCurrency 
		{
			get; private set;
		}

		/// <summary>
		/// The base Buy, GetName and GetImageTexture throw NotImplementedException, so any pack
		/// that is shown or bought must be a subclass that overrides all three.
		/// </summary>
		public virtual void Buy()
		{
		    throw new NotImplementedException();
		}

	    public virtual string GetName()
	    {
	        throw new NotImplementedException();
	    }

		public ItemParameterGUI[] GetParams()
		{
		    // An Amount of 500 yields the single line "x 500".
		    var paramsList = new List<ItemParameterGUI>() {new ItemParameterGUI(string.Format("x {0}", Amount))};
		    return paramsList.ToArray();
		}

	    public ItemParameterGUI[] GetDetails()
	    {
	        return null;
	    }

		public void GetCost(out int amount, out Currency currency)
		{
		    amount = Price;
		    currency = PriceCurrency;
		}

		public UnlockConditionVariants GetUnlockConditions ()
		{
			return null;
		}

		public Catalog.XMLModel.Asset GetImageAsset ()
		{
			// No catalog asset is given, so the subclasses supply their picture through
			// GetImageTexture instead.
			return null;
		}

		public virtual UnityEngine.Texture2D GetImageTexture ()
		{
		    throw new NotImplementedException();
		}

		public bool DisplayCaviar ()
		{
			return false;
		}

		public bool DisplayBroken ()
		{
			return false;
		}

		public override string ToString()
		{
			return string.Format("[ResourcePack: Resource={0} {1}, Price={2} {3}]", Amount, ResourceCurrency, Price, PriceCurrency);
		}
	}
}
