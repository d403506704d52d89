/*
 * Subscribes handlers to GameEventsManager that turn game events into Google Analytics hits. Each
 * handler gives Send a factory rather than a built event, so no event object is made while there
 * is no client id. Send copies the event's parameters and overwrites them with the player's
 * dimensions. It then joins everything into a query string on the configured server URL and starts
 * a WWW request. Sales and purchases send a hit only for coins or shiners (Currency.Money); other
 * currencies send nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using iGUI;
using log4net;
using UnityEngine;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using IxleNor.Statistics.Google;
using IxleNor.Statistics.Google.Base;
using IxleNor.Statistics.Google.Dimensions;
using IxleNor.Statistics.Google.Events;

/// <summary>
/// Turns the game's events into Google Analytics hits: the event's parameters plus the player's
/// dimensions, sent with WWW to the configured server. Hits are sent only once a player is logged
/// in (the client id is set at login).
/// </summary>
public class GoogleAnaliticsManager
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(GoogleAnaliticsManager));
	private static GoogleAnaliticsManager s_instance;
	/// <summary>
	/// Set on the first SubscribeForGameEvents call, so a second call adds no duplicate handlers
	/// and each event is sent once.
	/// </summary>
	private bool m_subscribed;

	public static GoogleAnaliticsManager GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new GoogleAnaliticsManager();
		}
		return s_instance;
	}

	public void SubscribeForGameEvents()
	{
		if (m_subscribed)
		{
			return;
		}
		m_subscribed = true;
		GameEventsManager events = GameEventsManager.SharedInstance;
		events.UserLogin += () => Send(() => new GSAppLaunch());
		events.AdVideoWasViewed += shiners => Send(() => new GSAdVideoViewed(shiners));
		events.MoneyWasCollectedFromBuilding += (building, coins) => Send(() => new GSBuildingClicked(building.XmlModel.id, coins));
		events.ClientWasServed += (client, reward) => {
			if (reward.XmlModel.Coins > 0) Send(() => new GSClientWasServedWithCoins(client.XmlModel.id, reward.XmlModel.Coins));
			if (reward.XmlModel.Money > 0) Send(() => new GSClientWasServedWithShiners(client.XmlModel.id, reward.XmlModel.Money));
		};
		events.FishingInFriendLake += (friend, location) => {
			// The standard friend's lake gets its own hit, found by comparing the friend's UserId
			// with the catalog constant.
			string standardFriendId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_id");
			if (standardFriendId.Equals(friend.UserId)) Send(() => new GSFishingInStandardFriendLake(friend.Profile.Name));
			else Send(() => new GSFishingInFriendLake(friend.Profile.Name));
		};
		events.UserWasTravelledToFishingLocation += location => Send(() => new GSFishingLocationVisited(location.XmlModel.id));
		// The cast to IGSEvent lets both branches of the conditional share one type.
		events.FriendRequestWasSent += request => Send(() => request.IsInvited ? (IGSEvent)new GSFriendInvited() : new GSFriendRequested());
		events.FriendRequestWasAccepted += bonus => Send(() => new GSFriendRequestAccepted(bonus));
		events.FriendWasResponded += (friend, bonus) => Send(() => new GSFriendResponseFromRequested(bonus));
		events.VisitFriend += friend => Send(() => new GSFriendVisited());
		events.GlobalTournamentJoin += (name, price, currency) => {
			Send(() => new GSGlobalTournamentJoin(name));
			// The join hit is sent for every join. A second, currency-specific hit follows only
			// for Coins or Money.
			if (Currency.Coins.Equals(currency)) Send(() => new GSGlobalTournamentJoinForCoins(name, price));
			else if (Currency.Money.Equals(currency)) Send(() => new GSGlobalTournamentJoinForMoney(name, price));
		};
		events.InventoryWasBought += item => SendPurchase(item.BaseItemType.ID, item.BaseItemType.Cost);
		events.BuildingWasBuilt += building => SendPurchase(building.XmlModel.id, building.Cost);
		events.PromoDetailsWasClicked += name => Send(() => new GSPromoDetailsWasClicked(name));
		events.ProductWasPurchased += (product, label) => Send(() => new GSPurchaseShiners(label, product.XmlModel.Money));
		events.QuestCompleted += quest => {
			Send(() => new GSQuestCompleted(quest.XmlModel.id));
			if (quest.XmlModel.Reward != null && quest.XmlModel.Reward.Coins > 0) Send(() => new GSQuestCoinsReward(quest.XmlModel.id, quest.XmlModel.Reward.Coins));
			if (quest.XmlModel.Reward != null && quest.XmlModel.Reward.Money > 0) Send(() => new GSQuestShinersReward(quest.XmlModel.id, quest.XmlModel.Reward.Money));
		};
		events.QuestConditionCompletedForMoney += (quest, index, shiners) => Send(() => new GSQuestConditionCompletedForMoney(quest.XmlModel.id, index, shiners));
		events.RecordCompetitionResultReceived += (user, place) => Send(() => new GSRecordCompetitionResult(place));
		events.InventoryWasSold += (item, price, currency) => SendSale(item.BaseItemType.ID, price, currency);
		events.FishWereSold += (fish, price, currency) => SendSale(fish.Species.XmlModel.id, price, currency);
		events.LargeStockOfFishWereSold += (stock, price, currency) => SendSale(stock.Species.XmlModel.id, price, currency);
		events.BuildingWasSold += (building, price, currency) => SendSale(building.XmlModel.id, price, currency);
		events.TournamentWasEnded += (tournament, place) => Send(() => new GSTournamentCompleted(tournament.XmlModel.id, place));
		LOG.Info("Subscribed for game events");
	}

	private void SendPurchase(string itemId, InventoryItemCost cost)
	{
		int amount;
		Currency currency;
		// The cost's XML model yields both the amount and the currency. A currency other than
		// Coins or Money sends nothing.
		UserProfileResourcesHelper.ExtractCost(cost.XmlModel, out amount, out currency);
		if (Currency.Coins.Equals(currency)) Send(() => new GSPurchaseItemForCoins(itemId, amount));
		else if (Currency.Money.Equals(currency)) Send(() => new GSPurchaseItemForShiners(itemId, amount));
	}

	private void SendSale(string itemId, int price, Currency currency)
	{
		if (Currency.Coins.Equals(currency)) Send(() => new GSSellItemForCoins(itemId, price));
		else if (Currency.Money.Equals(currency)) Send(() => new GSSellItemForShiners(itemId, price));
	}

	private void Send(Func<IGSEvent> createEvent)
	{
		GoogleAnaliticsConfiguration config = GoogleAnaliticsConfiguration.GetInstance();
		// Hits made before login are dropped, not queued.
		if (string.IsNullOrEmpty(config.ClientId))
		{
			LOG.Debug("No client id yet, hit dropped");
			return;
		}
		try
		{
			// The event's parameters are copied so dimensions can be merged in. A dimension key
			// equal to an event key overwrites it, and later dimensions overwrite earlier ones.
			Dictionary<string, string> parameters = new Dictionary<string, string>(createEvent().GetParameters());
			IGSDimension[] dimensions = { new GSCurrentUserLevel(), new GSRegistrationDate(), new GSPaidUser(), new GSShinersBought(),
				new GSGender(), new GSAgeRange(), new GSCoinsRange(), new GSPlatform(), new GSGuestUser() };
			foreach (IGSDimension dimension in dimensions)
			{
				foreach (KeyValuePair<string, string> pair in dimension.GetParameters())
				{
					parameters[pair.Key] = pair.Value;
				}
			}
			StringBuilder payload = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				// The pairs are joined as key=value with '&' between them, in the dictionary's
				// enumeration order, with no separator before the first.
				payload.Append(payload.Length == 0 ? "" : "&").Append(pair.Key).Append('=').Append(pair.Value);
			}
			string url = config.ServerUrl + "?" + payload;
			LOG.Info("Analytics hit: " + url);
			// WWW starts the request when it is constructed. The object is not kept, so the
			// response is never read. Exceptions from building the event or its dimensions are
			// caught below and logged.
			new WWW(url);
		}
		catch (Exception e)
		{
			LOG.Warn("Analytics hit not sent: " + e.Message);
		}
	}
}
