// Stands in for the Prime31 Android in-app billing plug-in (Google Play billing). Nothing is ever paid: every purchase
// answers unpaid (declined), and no purchase is owned, unless a test's own call sets the next purchase's answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public enum GoogleIABAnswer { Cancelled, Failed, Succeeded, Pending }

	/// <summary>A product as the store lists it.</summary>
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
		public string priceCurrencyCode;
	}

	/// <summary>A purchase the store holds for the user until the app consumes it.</summary>
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public bool pending;
	}

	public static class GoogleIAB
	{
		static JObject s_settings;
		static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
		static int s_orders;

		/// <summary>The prices file; a test may point it elsewhere before the first call.</summary>
		public static string SettingsPath = Path.Combine(AppContext.BaseDirectory, "Prime31", "billing.json");

		/// <summary>The answer to the next purchase: unpaid (Failed) unless a test's own call set it; back to Failed after each purchase.</summary>
		public static GoogleIABAnswer NextPurchaseAnswer = GoogleIABAnswer.Failed;

		static JObject Settings
		{
			get
			{
				if (s_settings == null) s_settings = JObject.Parse(File.ReadAllText(SettingsPath));
				return s_settings;
			}
		}

		public static bool IsBillingSupported() { return (bool?)Settings["billingSupported"] != false; }

		/// <summary>The store's listing of the asked products, with the prices of its settings.</summary>
		public static GoogleSkuInfo[] QueryInventory(string[] skus)
		{
			string currency = (string)Settings["currency"] ?? "USD";
			return skus.Select(sku => new GoogleSkuInfo { productId = sku, title = sku,
				price = (string)Settings["prices"]?[sku] ?? (string)Settings["defaultPrice"], priceCurrencyCode = currency }).ToArray();
		}

		/// <summary>Buys a product: answers by NextPurchaseAnswer, which is Failed (unpaid) unless a test set it.</summary>
		public static void Purchase(string sku, Action<GooglePurchase> succeeded, Action cancelled, Action<string> failed, Action<GooglePurchase> pending)
		{
			GoogleIABAnswer answer = NextPurchaseAnswer;
			NextPurchaseAnswer = GoogleIABAnswer.Failed;
			Console.WriteLine("[billing] purchase " + sku + ": " + answer);
			switch (answer)
			{
				case GoogleIABAnswer.Succeeded:
				case GoogleIABAnswer.Pending:
					GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "order." + (++s_orders), pending = answer == GoogleIABAnswer.Pending };
					s_owned.Add(purchase);
					if (purchase.pending) pending(purchase); else succeeded(purchase);
					break;
				case GoogleIABAnswer.Failed:
					failed("Payment declined: no payment method");
					break;
				default:
					cancelled();
					break;
			}
		}

		/// <summary>The purchases owned and not yet consumed.</summary>
		public static GooglePurchase[] GetPurchases() { return s_owned.ToArray(); }

		/// <summary>The app took the purchase: the store forgets it.</summary>
		public static void ConsumeProduct(string orderId) { s_owned.RemoveAll(p => p.orderId == orderId); }

		/// <summary>A test's own call: leaves a purchase owned, as one interrupted before the app took it.</summary>
		public static void AddOwnedPurchase(string sku) { s_owned.Add(new GooglePurchase { productId = sku, orderId = "order." + (++s_orders) }); }
	}
}
