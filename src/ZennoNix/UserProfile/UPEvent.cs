/*
 * Turns raw server events into typed event objects and back into JSON. ToEventType maps the shared
 * numeric event kinds onto this class's EventType, and any unlisted number becomes Unknown. Create
 * uses that mapping to pick a subclass, whose constructor reads its fields from the raw event's
 * params. The raw event is kept as EventRaw, and Serialize2JSON writes it out again without its
 * null members.
 */
using System;
using IxleNor.Common;
using IxleNor.Common.Defenition;
using Newtonsoft.Json;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A server event as the game handles it; Create turns a raw event into the class of its kind.
	/// </summary>
	public class UPEvent
	{
		/// <summary>
		/// Unknown is the result for any number ToEventType does not list.
		/// </summary>
		public enum EventType
		{
			Unknown, LoginEvent, FriendRequestEvent, FriendResponseEvent, FriendRequestRemoveEvent, FriendRemoveEvent,
			ItemPurchasedEvent, PurchaseFailedEvent, ChatMessageEvent, RecordSetEvent, AmazonTransactionEvent,
			TournamentEvent, PromoEvent, WhatsNewEvent, GlobalTournamentResult, CrossPromotionRewardGiven
		}

		private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(UPEvent));

		/// <summary>
		/// A null raw event gives a promo event with a null ID and a null EventRaw.
		/// </summary>
		public UPEvent(JMEvent eventRaw)
		{
			EventRaw = eventRaw;
			if (eventRaw != null)
			{
				ID = eventRaw.id;
				// Casting an int to eEventsType never fails, so a number outside that enum reaches
				// the default branch and becomes Unknown.
				Type = ToEventType(eventRaw.type);
			}
			else
			{
				Type = EventType.PromoEvent;
			}
		}

		public JMEvent EventRaw { get; private set; }
		public string ID { get; private set; }
		public EventType Type { get; private set; }

		public static EventType ToEventType(int type)
		{
			switch ((eEventsType)type)
			{
				case eEventsType.Login: return EventType.LoginEvent;
				case eEventsType.FriendRequest: return EventType.FriendRequestEvent;
				case eEventsType.FriendResponse: return EventType.FriendResponseEvent;
				case eEventsType.FriendRequestRemove: return EventType.FriendRequestRemoveEvent;
				case eEventsType.FriendRemove: return EventType.FriendRemoveEvent;
				case eEventsType.ItemPurchased: return EventType.ItemPurchasedEvent;
				case eEventsType.PurchaseFailed: return EventType.PurchaseFailedEvent;
				case eEventsType.ChatMessage: return EventType.ChatMessageEvent;
				case eEventsType.RecordSet: return EventType.RecordSetEvent;
				case eEventsType.AmazonTransaction: return EventType.AmazonTransactionEvent;
				case eEventsType.Tournament: return EventType.TournamentEvent;
				case eEventsType.Promo: return EventType.PromoEvent;
				case eEventsType.WhatsNew: return EventType.WhatsNewEvent;
				case eEventsType.GlobalTournamentResult: return EventType.GlobalTournamentResult;
				case eEventsType.CrossPromotionRewardGiven: return EventType.CrossPromotionRewardGiven;
				default: return EventType.Unknown;
			}
		}

		/// <summary>
		/// The class of the raw event's kind; null for an unknown kind or a cross-promotion event
		/// with missing parameters.
		/// </summary>
		public static UPEvent Create(JMEvent eventRaw)
		{
			// Subclass constructors read eventRaw.@params directly, so missing params are replaced
			// first. This changes the caller's raw event. A null eventRaw throws here.
			if (eventRaw.@params == null)
			{
				eventRaw.@params = new JMEventParams();
			}
			switch (ToEventType(eventRaw.type))
			{
				case EventType.LoginEvent: return new UPLoginEvent(eventRaw);
				case EventType.FriendRequestEvent: return new UPFriendRequestEvent(eventRaw);
				case EventType.FriendResponseEvent: return new UPFriendResponseEvent(eventRaw);
				case EventType.FriendRequestRemoveEvent: return new UPFriendRequestRemoveEvent(eventRaw);
				case EventType.FriendRemoveEvent: return new UPFriendRemoveEvent(eventRaw);
				case EventType.ItemPurchasedEvent: return new UPItemPurchasedEvent(eventRaw);
				case EventType.PurchaseFailedEvent: return new UPPurchaseFailedEvent(eventRaw);
				case EventType.ChatMessageEvent: return new UPChatMessageEvent(eventRaw);
				case EventType.RecordSetEvent: return new UPRecordSetEvent(eventRaw);
				case EventType.AmazonTransactionEvent: return new UPAmazonTransactionEvent(eventRaw);
				case EventType.TournamentEvent: return new UPTournamentEvent(eventRaw);
				case EventType.PromoEvent: return new UPPromoEvent(eventRaw);
				case EventType.WhatsNewEvent: return new UPWhatsNewEvent(eventRaw);
				case EventType.GlobalTournamentResult: return new UPGlobalTournamentResultEvent(eventRaw);
				case EventType.CrossPromotionRewardGiven:
					// The check runs before construction, so the subclass constructor only sees
					// parameters that passed it. A failing event is dropped without any log line,
					// unlike an unknown kind.
					return UPCrossPromotionRewardGivenEvent.AreEventParametersCorrect(eventRaw) ? new UPCrossPromotionRewardGivenEvent(eventRaw) : null;
				default:
					// Unknown kinds are logged with their raw number and then dropped.
					LOG.Warn("Unknown event type: " + eventRaw.type);
					return null;
			}
		}

		public string Serialize2JSON()
		{
			// Null members of the raw event are left out. A null EventRaw serializes to the JSON
			// literal null.
			return JsonConvert.SerializeObject(EventRaw, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
		}

		public override string ToString()
		{
			// For a login event with id abc this gives "LoginEvent/abc". A null ID leaves the part
			// after the slash empty.
			return Type + "/" + ID;
		}
	}
}
