namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The server's word that a store purchase failed.
	/// </summary>
	public class UPPurchaseFailedEvent : UPEvent
	{
		public UPPurchaseFailedEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			ProductId = eventRaw.@params.product_id;
			TransactionId = eventRaw.@params.transaction_id;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
	}
}
