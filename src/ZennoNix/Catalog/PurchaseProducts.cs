/*
 * Loads purchase products from the catalog XML and builds each product's reward in a second,
 * cross-reference phase.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using IxleNor;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class PurchaseProduct {
		public PurchaseProduct(XMLModel.PurchaseProduct xmlModel) {
			XmlModel = xmlModel;
			// A null image path passes; any non-null path containing a backslash asserts.
			Debug.Assert(XmlModel.Image.Path == null || !XmlModel.Image.Path.Contains("\\"), "Invalid image url");
		}

		public XMLModel.PurchaseProduct XmlModel { get; private set; }

		public Reward Reward { get; private set; }

		public void SetCrossReferences() {
			// Reward stays null until this runs, so ToString before the cross-reference phase
			// prints no reward.
			Reward = new Reward(XmlModel.Reward);
		}

		public override string ToString() {
			return "PurchaseProduct: " + Reward;
		}
	}

	public class PurchaseProductsManager {
		private readonly XMLModel.Catalog m_catalog;
		private readonly List<PurchaseProduct> m_productsList;

		public PurchaseProductsManager(XMLModel.Catalog catalog) {
			m_catalog = catalog;
			m_productsList = ContainerHelper.CreateList(Array.ConvertAll(m_catalog.PurchaseProductsCatalog.PurchaseProduct,
			                                  item => new PurchaseProduct(item)));
		}

		public void SetCrossReferences() {
			// Iterates a copied array, so the manager's list is not enumerated while products
			// resolve.
			System.Array.ForEach(GetAllProducts(), product => {
				product.SetCrossReferences();
			});
		}

		public PurchaseProduct[] GetAllProducts() {
			return m_productsList.ToArray();
		}

		public int LotteryDaysCount { get; private set; }
	}
}
