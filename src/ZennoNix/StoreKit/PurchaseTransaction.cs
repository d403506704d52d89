namespace ZennoNix.StoreKit
{
	/// <summary>A purchase the store reports as paid and not yet finalized.</summary>
	public class PurchaseTransaction
	{
		public PurchaseTransaction(string productId, string transactionId)
		{
			ProductId = productId;
			TransactionId = transactionId;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
	}
}
