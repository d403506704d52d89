namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The server's word of an Amazon store transaction.
	/// </summary>
	public class UPAmazonTransactionEvent : UPEvent
	{
		public UPAmazonTransactionEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			ProductId = eventRaw.@params.product_id;
			TransactionId = eventRaw.@params.transaction_id;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
	}
}
