using ZennoNix.Catalog;

namespace ZennoNix.StoreKit
{
	/// <summary>A catalog product as the store offers it: its id, title and the store's price.</summary>
	public class PurchaseDescription
	{
		public PurchaseDescription(PurchaseProduct product, string title, string price, string currencyCode)
		{
			Product = product;
			Title = title;
			Price = price;
			CurrencyCode = currencyCode;
		}

		public PurchaseProduct Product { get; private set; }
		public string ProductId { get { return Product.XmlModel.id; } }
		public string Title { get; private set; }
		public string Price { get; private set; }
		public string CurrencyCode { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} ({1} {2})", ProductId, Price, CurrencyCode);
		}
	}
}
