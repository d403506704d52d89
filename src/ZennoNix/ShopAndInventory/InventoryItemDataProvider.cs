/*
 * Base for catalog item cells: name, cost, image and unlock conditions come from the wrapped item.
 * GetParams collects lines from the AddParams hook, which subclasses override and fill through
 * AddParam. GetDetails is virtual and empty by default, the texture is null, and no caviar or
 * broken marker is shown.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Cell data of a catalog inventory item: its title, price, image and unlock conditions; each
	/// kind adds its own parameters (BaitsDataProvider shows the pattern).
	/// </summary>
	public abstract class InventoryItemDataProvider<T> : IItemCellDataProvider where T : BaseInventoryItem
	{
		protected readonly T m_item;

		protected InventoryItemDataProvider(T item)
		{
			m_item = item;
		}

		public string GetName()
		{
			return m_item.Title;
		}

		public ItemParameterGUI[] GetParams()
		{
			var result = new List<ItemParameterGUI>();
			// The list starts empty, so a subclass that adds nothing yields a zero-length array.
			AddParams(result);
			return result.ToArray();
		}

		protected virtual void AddParams(List<ItemParameterGUI> result)
		{
		}

		/// <summary>
		/// Each call translates the string id with the value and adds one line, so lines keep their
		/// call order.
		/// </summary>
		protected static void AddParam(List<ItemParameterGUI> result, string id, object value)
		{
			result.Add(new ItemParameterGUI(Localization.Translate(id, value)));
		}

		public virtual ItemParameterGUI[] GetDetails()
		{
			return new ItemParameterGUI[0];
		}

		public void GetCost(out int amount, out Currency currency)
		{
			ShopAndInventoryHelper.ExtractCost(m_item.Cost.XmlModel, out amount, out currency);
		}

		public UnlockConditionVariants GetUnlockConditions()
		{
			return m_item.UnlockConditionVariants;
		}

		public ZennoNix.Catalog.XMLModel.Asset GetImageAsset()
		{
			return m_item.Image;
		}

		public Texture2D GetImageTexture()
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
	}
}
