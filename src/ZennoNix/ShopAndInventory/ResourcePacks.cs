using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Coins pack.
	/// </summary>
	/// <remarks>This class provide play coin pack which is exposed to UI</remarks>
	public class CoinsPack : ResourcePack
	{
		/// <summary>
		/// The resource currency is fixed to coins; only the price and its currency vary per pack.
		/// </summary>
		public CoinsPack(int amount, int price, Currency priceCurrency)
			: base(amount, Currency.Coins, price, priceCurrency) {}

	    public override string GetName()
	    {
	        return Localization.Translate("IDS_ITEM_TITLE_COINS_PACK");
	    }

	    public override UnityEngine.Texture2D GetImageTexture()
	    {
	        return CurrencyIconResourceLoader.GetTextureForCurrency(Currency.Coins, CurrencyResourceSize.Medium);
	    }

		/// <summary>
		/// The purchase goes through the profile resource manager, which receives the amount, price
		/// and price currency unchanged.
		/// </summary>
		public override void Buy ()
		{
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.BuyCoins(Amount, Price, PriceCurrency);
		}
	}

	/// <summary>
	/// Experience pack.
	/// </summary>
	/// <remarks>This class provide play experience pack which is exposed to UI</remarks>
	public class ExperiencePack : ResourcePack
	{
		/// <summary>
		/// Fixes the resource currency to experience for this pack.
		/// </summary>
		public ExperiencePack(int amount, int price, Currency priceCurrency)
			: base(amount, Currency.Experience, price, priceCurrency) {}

	    public override string GetName()
	    {
	        return Localization.Translate("IDS_ITEM_TITLE_EXPERIENCE_PACK");
	    }

	    public override UnityEngine.Texture2D GetImageTexture()
	    {
	        return CurrencyIconResourceLoader.GetTextureForCurrency(Currency.Experience, CurrencyResourceSize.Medium);
	    }

		/// <summary>
		/// Buying experience goes through the profile resource manager with this pack's amount and
		/// price.
		/// </summary>
		public override void Buy ()
		{
		    GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.BuyExperience(Amount, Price, PriceCurrency);
		}
	}

	/// <summary>
	/// Money pack.
	/// </summary>
	/// <remarks>This class provide play money pack which is exposed to UI</remarks>
	public class MoneyPack : ResourcePack
	{
		/// <summary>
		/// Fixes the resource currency to money for this pack.
		/// </summary>
		public MoneyPack(int amount, int price, Currency priceCurrency)
			: base(amount, Currency.Money, price, priceCurrency) {}

	    public override string GetName()
	    {
	        return Localization.Translate("IDS_ITEM_TITLE_MONEY_PACK");
	    }

	    public override UnityEngine.Texture2D GetImageTexture()
	    {
	        return CurrencyIconResourceLoader.GetTextureForCurrency(Currency.Money, CurrencyResourceSize.Medium);
	    }

		/// <summary>
		/// Buying money goes through the profile resource manager with this pack's amount and
		/// price.
		/// </summary>
		public override void Buy ()
		{
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.BuyMoney(Amount, Price, PriceCurrency);
		}
	}

	/// <summary>
	/// Reputation pack.
	/// </summary>
	/// <remarks>This class provide play Reputation pack which is exposed to UI</remarks>
	public class ReputationPack : ResourcePack
	{
		/// <summary>
		/// Fixes the resource currency to reputation for this pack.
		/// </summary>
		public ReputationPack(int amount, int price, Currency priceCurrency)
			: base(amount, Currency.Reputation, price, priceCurrency) {}

	    public override string GetName()
	    {
	        return Localization.Translate("IDS_ITEM_TITLE_REPUTATION_PACK");
	    }

	    public override UnityEngine.Texture2D GetImageTexture()
	    {
	        return CurrencyIconResourceLoader.GetTextureForCurrency(Currency.Reputation, CurrencyResourceSize.Medium);
	    }

		/// <summary>
		/// Buying reputation goes through the profile resource manager with this pack's amount and
		/// price.
		/// </summary>
		public override void Buy ()
		{
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.BuyReputation(Amount, Price, PriceCurrency);
		}
	}
}
