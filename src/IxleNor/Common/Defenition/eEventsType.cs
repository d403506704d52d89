namespace IxleNor.Common.Defenition
{
	/// <summary>
	/// Event kinds as the server numbers them in JMEvent.type.
	/// </summary>
	public enum eEventsType
	{
		Login = 1,
		FriendRequest = 2,
		FriendResponse = 3,
		FriendRequestRemove = 4,
		FriendRemove = 5,
		ItemPurchased = 6,
		PurchaseFailed = 7,
		ChatMessage = 8,
		RecordSet = 9,
		AmazonTransaction = 10,
		Tournament = 11,
		Promo = 12,
		WhatsNew = 13,
		GlobalTournamentResult = 14,
		CrossPromotionRewardGiven = 15
	}
}
