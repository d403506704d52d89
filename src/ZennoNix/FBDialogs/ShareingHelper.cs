/*
 * Posts game achievements to the player's Facebook feed. Each public Share* method translates a
 * name and a description, passing the level or a translated catalog name as argument. It hands
 * these and a picture path to Share. Share builds the feed dialog's parameters and passes them,
 * with the caller's completed, cancelled and failed callbacks, to FacebookManager. When a share
 * fails, HandleErrorWithMessage logs it and shows one of two alerts, chosen by
 * IsCertificateProblem.
 */
using System;
using System.Collections.Generic;
using log4net;
using ZennoNix.Catalog;
using ZennoNix.Common;

namespace ZennoNix.FBDialogs
{
	/// <summary>Posts the player's achievements to the Facebook feed through the feed dialog.</summary>
	public static class ShareingHelper
	{
		private static readonly ILog LOG = LogManager.GetLogger(typeof(ShareingHelper));
		/// <summary>
		/// Every post carries the same game link, both as the post's link and as the base of its
		/// picture URL.
		/// </summary>
		private const string GAME_LINK = "https://apps.facebook.com/stand-in-app/";

		public static void ShareNewLevel(int level, Action completed, Action cancelled, Action<string> failed)
		{
			Share(Localization.Translate("IDS_SHARE_NEW_LEVEL_NAME", level), Localization.Translate("IDS_SHARE_NEW_LEVEL_DESCRIPTION", level),
				"Share/new_level", completed, cancelled, failed);
		}

		public static void ShareLotteryReward(Action completed, Action cancelled, Action<string> failed)
		{
			Share(Localization.Translate("IDS_SHARE_LOTTERY_NAME"), Localization.Translate("IDS_SHARE_LOTTERY_DESCRIPTION"),
				"Share/lottery", completed, cancelled, failed);
		}

		public static void ShareNewSponsor(Sponsor sponsor, Action completed, Action cancelled, Action<string> failed)
		{
			// The catalog name is translated first, and the result is then passed into both share
			// texts.
			string name = Localization.Translate(sponsor.XmlModel.Name);
			Share(Localization.Translate("IDS_SHARE_NEW_SPONSOR_NAME", name), Localization.Translate("IDS_SHARE_NEW_SPONSOR_DESCRIPTION", name),
				"Share/new_sponsor", completed, cancelled, failed);
		}

		public static void ShareFishCollection(FishSpeciesCollection collection, Action completed, Action cancelled, Action<string> failed)
		{
			string name = Localization.Translate(collection.XmlModel.Title);
			Share(Localization.Translate("IDS_SHARE_FISH_COLLECTION_NAME", name), Localization.Translate("IDS_SHARE_FISH_COLLECTION_DESCRIPTION", name),
				"Share/fish_collection", completed, cancelled, failed);
		}

		public static void ShareNewLake(Lake lake, Action completed, Action cancelled, Action<string> failed)
		{
			string name = Localization.Translate(lake.XmlModel.Name);
			Share(Localization.Translate("IDS_SHARE_NEW_LAKE_NAME", name), Localization.Translate("IDS_SHARE_NEW_LAKE_DESCRIPTION", name),
				"Share/new_lake", completed, cancelled, failed);
		}

		/// <summary>Logs the failure of a share and tells the player; done runs when the alert is closed.</summary>
		public static void HandleErrorWithMessage(string shareName, string error, MessagesGUIContainer messages, Action done)
		{
			// Logged as a warning whatever the cause. Done is passed on to whichever alert is
			// shown.
			LOG.WarnFormat("{0} failed: {1}", shareName, error);
			if (IsCertificateProblem(error))
			{
				messages.ShowFBSharingFailedAlertCertProblem(done);
			}
			else
			{
				messages.ShowFBSharingFailedAlert(done);
			}
		}

		/// <summary>The error says the secure connection's certificate was refused (a wrong clock or a proxy).</summary>
		public static bool IsCertificateProblem(string error)
		{
			// Null is treated as no text, and lower-casing makes the match case-insensitive. For
			// example, "SSL Error: handshake failed" matches through "ssl error", while null or
			// empty gives false.
			string text = (error ?? string.Empty).ToLowerInvariant();
			return text.Contains("certificate") || text.Contains("ssl error") || text.Contains("sslhandshake");
		}

		private static void Share(string name, string description, string picture, Action completed, Action cancelled, Action<string> failed)
		{
			LOG.Info("Share: " + name);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["link"] = GAME_LINK;
			parameters["name"] = name;
			parameters["caption"] = Localization.Translate("IDS_SHARE_CAPTION");
			parameters["description"] = description;
			// For example, "Share/new_level" becomes GAME_LINK + "Share/new_level.png", so each
			// picture path is relative to the game link.
			parameters["picture"] = GAME_LINK + picture + ".png";
			FacebookManager.GetInstance().ShowFeedDialog(parameters, completed, cancelled, failed);
		}
	}
}
