using System;
using System.Linq;
using log4net;
using Prime31;
using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
	/// <summary>
	/// The game's bridge to the Android billing service (the Prime31 plug-in): lists the catalog's products with the
	/// store's prices, buys one, reports the paid purchases not yet finalized and finalizes (consumes) them.
	/// </summary>
	public class StoreKitAndroid
	{
		private static readonly ILog LOG = LogManager.GetLogger(typeof(StoreKitAndroid));
		private static StoreKitAndroid s_instance;

		private StoreKitAndroid()
		{
		}

		public static StoreKitAndroid Shared()
		{
			if (s_instance == null)
			{
				s_instance = new StoreKitAndroid();
			}
			return s_instance;
		}

		public void CanMakePayments(Action<bool> resultHandler)
		{
			resultHandler(GoogleIAB.IsBillingSupported());
		}

		/// <summary>Products the store does not list are left out, as invalid items.</summary>
		public void RequestProductDescriptions(PurchaseProduct[] products, Action<PurchaseDescription[]> resultHandler)
		{
			GoogleSkuInfo[] skus = GoogleIAB.QueryInventory(products.Select(p => p.XmlModel.id).ToArray());
			PurchaseDescription[] result = products
				.Select(p => new { Product = p, Sku = skus.FirstOrDefault(s => s.productId == p.XmlModel.id) })
				.Where(x => x.Sku != null && x.Sku.price != null)
				.Select(x => new PurchaseDescription(x.Product, Localization.Translate(x.Product.XmlModel.Title), x.Sku.price, x.Sku.priceCurrencyCode))
				.ToArray();
			resultHandler(result);
		}

		public void PurchaseProduct(PurchaseDescription description, Action succeeded, Action cancelled, Action failed, Action pending)
		{
			LOG.Info("PurchaseProduct " + description);
			GoogleIAB.Purchase(description.ProductId, purchase => succeeded(), cancelled, error => {
				LOG.Warn("PurchaseProduct failed: " + error);
				failed();
			}, purchase => pending());
		}

		/// <summary>The purchases the store holds that the game has not finalized yet (paid, or answered pending earlier).</summary>
		public void GetPendingTransactions(Action<PurchaseTransaction[]> resultHandler)
		{
			resultHandler(GoogleIAB.GetPurchases().Select(p => new PurchaseTransaction(p.productId, p.orderId)).ToArray());
		}

		public void FinalizePurchaseTransaction(PurchaseTransaction transaction, Action completed)
		{
			LOG.Info("FinalizePurchaseTransaction " + transaction.ProductId + "/" + transaction.TransactionId);
			GoogleIAB.ConsumeProduct(transaction.TransactionId);
			completed();
		}

		/// <summary>The reward of the catalog's product, or null for an id the catalog does not have.</summary>
		public Reward GetProductById(string productId)
		{
			PurchaseProduct product = Find(productId);
			return product == null ? null : product.Reward;
		}

		public string GetProductLabelById(string productId)
		{
			PurchaseProduct product = Find(productId);
			return product == null ? productId : Localization.Translate(product.XmlModel.Title);
		}

		private static PurchaseProduct Find(string productId)
		{
			return CatalogManager.Shared.PurchaseProductsManager.GetAllProducts().FirstOrDefault(p => p.XmlModel.id == productId);
		}
	}
}
