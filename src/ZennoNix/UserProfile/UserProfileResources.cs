/*
 * Manages the player's coins and money, experience and levels, stamina and energy regeneration,
 * and attraction. The static helper applies a Cost, or an amount and currency, to the profile
 * after asserting that the funds are there. The manager's Buy methods assert, credit the purchase,
 * deduct the price, raise a game event and save. Update catches up regeneration from MainTimer
 * time. Init hooks the profile-updated event that recomputes attraction, and Reset unhooks it.
 */
using System;
using System.Linq;

using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

using log4net;
using log4net.Config;
using iGUI;
using UnityEngine;

namespace ZennoNix.UserProfile
{
	public static class UserProfileResourcesHelper {
		//////////////////////////////////////////////////////////////////////////
		// Cost
		public static void AssertHaveEnoughMoneyOrCoins( UPProfile profile, Cost cost, int count ) {
			if ( cost.Coins > 0 ) {
				IxleNor.Debug.Assert( profile.Coins >= (int)cost.Coins * count, string.Format( "Not enough coins. Need: {0}({1}x{2}) Have: {3}", cost.Coins * count, count, cost.Coins, profile.Coins ) );
			}
			if ( cost.Money > 0 ) {
				IxleNor.Debug.Assert( profile.Money >= (int)cost.Money * count, string.Format( "Not enough shiners. Need: {0}({1}x{2}) Have: {3}", cost.Money * count, count, cost.Money, profile.Money ) );
			}
		}

		/// <summary>
		/// Does no balance check, so callers assert first; a balance can go negative here.
		/// </summary>
		public static void DeductCost( UPProfile profile, Cost cost, int count ) {
			if ( cost.Coins > 0 ) {
				profile.Coins -= (int)( cost.Coins * count );
			}
			if ( cost.Money > 0 ) {
				profile.Money -= (int)( cost.Money * count );
			}
		}

		/// <summary>
		/// The reverse of DeductCost, adding price × count back for each positive part.
		/// </summary>
		public static void AppendCost( UPProfile profile, Cost cost, int count ) {
			if ( cost.Coins > 0 ) {
				profile.Coins += (int)( cost.Coins * count );
			}
			if ( cost.Money > 0 ) {
				profile.Money += (int)( cost.Money * count );
			}
		}

		//////////////////////////////////////////////////////////////////////////
		// Cost + Currency
		public static void AssertHaveEnoughMoneyOrCoins( UPProfile profile, int amount, Currency currency ) {
			if ( amount > 0 ) {
				IxleNor.Debug.Assert( currency == Currency.Coins || currency == Currency.Money, "Invalid currency", "{0}", currency );
				var have = 0;
				switch ( currency ) {
					case Currency.Coins:
						have = profile.Coins;
						break;
					case Currency.Money:
						have = profile.Money;
						break;
				}
				IxleNor.Debug.Assert( have >= amount, string.Format( "Do not have enough {0}. Need: {1} Have: {2}", currency.ToString( ), amount, have ) );
			}
		}

		public static void DeductCost( UPProfile profile, int amount, Currency currency ) {
			if ( amount > 0 ) {
				IxleNor.Debug.Assert( currency == Currency.Coins || currency == Currency.Money, "Invalid currency", "{0}", currency );
				switch ( currency ) {
					case Currency.Coins:
						profile.Coins -= amount;
						break;
					case Currency.Money:
						profile.Money -= amount;
						break;
				}
			}
		}

		public static void AppendCost( UPProfile profile, int amount, Currency currency ) {
			if ( amount > 0 ) {
				IxleNor.Debug.Assert( currency == Currency.Coins || currency == Currency.Money, "Invalid currency", "{0}", currency );
				switch ( currency ) {
					case Currency.Coins:
						profile.Coins += amount;
						break;
					case Currency.Money:
						profile.Money += amount;
						break;
				}
			}
		}

		/// <summary>
		/// Coins win when positive, so a cost with both parts reports only the coin part; otherwise
		/// the money part is reported, which may be 0.
		/// </summary>
		public static void ExtractCost( Cost cost, out int amount, out Currency currency ) {
			if ( cost.Coins > 0 ) {
				amount = (int)cost.Coins;
				currency = Currency.Coins;
			} else {
				amount = (int)cost.Money;
				currency = Currency.Money;
			}
		}

		//////////////////////////////////////////////////////////////////////////
		// UsePremium
		public static int GetMoneyToFinishTimedAction( TimeSpan timeLeft, float baseValue ) {
			float minutes = (float)timeLeft.TotalMinutes;
			if ( minutes < 0 ) {
				return 0;
			}
			return Mathf.CeilToInt( baseValue * Mathf.Log10( minutes + 1 ) );
		}
	}

	public class UserProfileResourcesManager {
		static readonly ILog LOG = LogManager.GetLogger(typeof(UserProfileResourcesManager));
		
		UserProfileManager m_manager;
		public UPProfile Profile { get; private set; }
		
		public UserProfileResourcesManager( UserProfileManager manager ) {
			m_manager = manager;
		}
		
		/// <summary>
		/// Pair each Init with Reset so UserProfileUpdated stays attached only once.
		/// </summary>
		public void Init( UPProfile profile ) {
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileUpdated;
			Profile = profile;
		}

		public void Reset() {
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileUpdated;
			Profile = null;
		}
		
		/// <summary>
		/// Each call credits every regeneration period that has fully elapsed since the stored
		/// LastTime values.
		/// </summary>
		public void Update() {
			CheckIncreaseStamina();
			CheckIncreaseEnergy();
		}

		public void UserProfileUpdated( UPProfile obj ) {
			CheckAttraction( );
		}
		
		/// <summary>
		/// Compares both parts, so a zero price in either currency always passes.
		/// </summary>
		public bool HaveEnoughMoneyOrCoins(Cost cost) {
			return Profile.Coins >= cost.Coins && Profile.Money >= cost.Money;
		}
		
		/// <summary>
		/// An unknown currency asserts and reports false.
		/// </summary>
		public bool HaveEnoughMoneyOrCoins(int amount, Currency currency) {
			bool haveEnough = false;
			switch (currency) {
			case Currency.Coins:
				haveEnough = Profile.Coins >= amount;
				break;
			case Currency.Money:
				haveEnough = Profile.Money >= amount;
				break;
			default:
				IxleNor.Debug.Assert(false, "Invalid currency", "{0}", currency);
				break;
			}
			return haveEnough;
		}
		
		public void ReceiveSharingReward() {
			Profile.Money += 1;
			m_manager.UpdateProfile();			
		}

		/// <summary>
		/// Only the price is asserted. Bought coins are added before the price is deducted, so
		/// paying in coins changes the balance by coinsAmount − priceAmount.
		/// </summary>
		public void BuyCoins( int coinsAmount, int priceAmount, Currency priceCurrency ) {
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, priceAmount, priceCurrency );
			Profile.Coins += coinsAmount;
			UserProfileResourcesHelper.DeductCost( Profile, priceAmount, priceCurrency );
			GameEventsManager.SharedInstance.OnCoinsWasBought( coinsAmount, priceAmount, priceCurrency );
			m_manager.UpdateProfile( );
		}

		public void BuyReputation( int reputationAmount, int priceAmount, Currency priceCurrency ) {
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, priceAmount, priceCurrency );
			Profile.Reputation += reputationAmount;
			UserProfileResourcesHelper.DeductCost( Profile, priceAmount, priceCurrency );
			// The reputation-rise event fires only for a positive amount; the bought event always
			// fires.
			if ( reputationAmount > 0 ) {
				GameEventsManager.SharedInstance.OnReputationWasRised( Profile.Reputation );
			}
			GameEventsManager.SharedInstance.OnReputationWasBought( reputationAmount, priceAmount, priceCurrency );
			m_manager.UpdateProfile( );
		}

		public void BuyMoney( int moneyAmount, int priceAmount, Currency priceCurrency ) {
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, priceAmount, priceCurrency );
			Profile.Money += moneyAmount;
			UserProfileResourcesHelper.DeductCost( Profile, priceAmount, priceCurrency );
			m_manager.UpdateProfile( );
		}

		/// <summary>
		/// AddExperience and the deduction run between BeginUpdate and EndUpdate, even though
		/// AddExperience calls UpdateProfile itself.
		/// </summary>
		public void BuyExperience( int experienceAmount, int priceAmount, Currency priceCurrency ) {
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, priceAmount, priceCurrency );
			m_manager.BeginUpdate();
			AddExperience( experienceAmount );
			UserProfileResourcesHelper.DeductCost( Profile, priceAmount, priceCurrency );
			GameEventsManager.SharedInstance.OnExperienceWasBought( experienceAmount, priceAmount, priceCurrency );
			m_manager.EndUpdate( );
		}

		/// <summary>
		/// Returns true if at least one level was gained; a negative change is applied as is and
		/// never lowers the level.
		/// </summary>
		public bool AddExperience( int expChange ) {
			// Every gained point counts once.
			Profile.Experience += expChange;
			bool levelUp = CheckIncreaseLevel();
			m_manager.UpdateProfile();
			return levelUp;
		}
		
		/// <summary>
		/// 10·level² + 100, so level 1 needs 110 and level 5 needs 350.
		/// </summary>
		public int GetExperienceToNextLevel() {
			return (int)System.Math.Round( 10 * System.Math.Pow( Profile.Level, 2 ) + 100 );
		}
		
		/// <summary>
		/// Loops so one gain can cross several levels, each using its own threshold. For example,
		/// level 1 with 300 experience drops to 190 at level 2 and to 50 at level 3, where 190 is
		/// needed. Each level refills stamina and energy and fires its own event.
		/// </summary>
		private bool CheckIncreaseLevel() {
			bool levelUp = false;
			while(Profile.Experience >= GetExperienceToNextLevel()) {
				Profile.Experience -= GetExperienceToNextLevel();
				Profile.Level += 1;
				Profile.Stamina.Current = GetMaxStamina();
				Profile.Energy.Current = GetMaxEnergy();
				GameEventsManager.SharedInstance.OnLevelWasUp(  );
				levelUp = true;
			}
			return levelUp;
		}
		
		/// <summary>
		/// A change that would leave the balance below zero is refused; nothing is stored and
		/// nothing is saved.
		/// </summary>
		public bool ChangeCoins( int coinsChange ) {
			int changed = Profile.Coins + coinsChange;
			if(changed < 0) {
				return false;
			}
			Profile.Coins = changed;
			m_manager.UpdateProfile();
			return true;
		}

		public bool ChangeMoney( int moneyChange ) {
			int changed = Profile.Money + moneyChange;
			if(changed < 0) {
				return false;
			}
			Profile.Money = changed;
			m_manager.UpdateProfile();
			return true;
		}
		
		public int GetCurrentStamina() {
			return (int)Profile.Stamina.Current;
		}

		public void SetUnlimStaminaTill( DateTime till ) {
			Profile.UnlimStaminaEndDate = till;
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		}

		/// <summary>
		/// A loss is ignored during unlimited stamina. The result is clamped to 0 and to
		/// max(GetMaxStamina, current), so a value already above the maximum is not lowered by a
		/// gain. A notification is scheduled at 5 minutes per missing point, e.g. 9 of 12 gives 900
		/// seconds.
		/// </summary>
		public void ChangeStamina(int amount) {
			if ( amount < 0 && Profile.UnlimStaminaEndDate > MainTimer.Now ) {
				// Не дает отнять энергию если безлимит
				return;
			}
			int oldStamina = (int)Profile.Stamina.Current;
			int targetStamina = oldStamina + amount;
			if (targetStamina < 0) {
				targetStamina = 0;
			}

			var maxValue = Math.Max( this.GetMaxStamina( ), ( int )Profile.Stamina.Current );
			if ( targetStamina > maxValue ) {
				targetStamina = maxValue;
			}

			Profile.Stamina.Current = targetStamina;
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
			
			float remainigValue = GetMaxStamina() - Profile.Stamina.Current;
			float targetValue = Profile.Stamina.Current;
			if ( GetMaxStamina() >= targetValue ) {
				GameObjectGameSingleton<NotificationsManager>.GetInstance().ScheduleEventAt( NotificationsManager.NotificationEvent.STAMINA_RESTORED, System.DateTime.Now.AddSeconds( 5 * 60 * remainigValue ) );
			}
		}

		public bool IsStaminaAtMax() {
			return Profile.Stamina.Current >= GetMaxStamina();
		}
		
		/// <summary>
		/// Base 10 plus the stamina bonus of each cloth item; every BaseItemType is cast to
		/// Catalog.Cloth.
		/// </summary>
		public int GetMaxStamina() {
			int max = 10;
			max += Profile.ClothItems.Aggregate(0, (sum, clothes) => sum + (int)((Catalog.Cloth)clothes.BaseItemType).XmlModel.MaximumStaminaBonus);
			return max;
		}

		/// <summary>
		/// Turns negative once the unlimited period has ended.
		/// </summary>
		public int GetSecondsTillStaminaUnlimEnds() {
			return (int)( Profile.UnlimStaminaEndDate - MainTimer.Now ).TotalSeconds;
		}

		/// <summary>
		/// -1 means nothing is pending, either because stamina is at maximum or because the current
		/// location blocks regeneration.
		/// </summary>
		public int GetSecondsTillStaminaIncrease() {
			if ( m_manager.IsInLocation( ) && !m_manager.CanIncreaseStaminaInLocation( ) ) {
				return -1;
			}
			return GetSecondsTillNextEvent( ( int )Profile.Stamina.Current, GetMaxStamina( ), Profile.Stamina.LastTime, GetStaminaRegenerationPeriod( ) );
		}

		/// <summary>
		/// 300 seconds outside a location; inside one, the period comes from the location.
		/// </summary>
		public int GetStaminaRegenerationPeriod() {
			int periodSeconds = 5 * 60;
			if ( m_manager.IsInLocation( ) ) {
				periodSeconds = m_manager.GetStaminaIncreasePeriodInLocation( );
			}
			return periodSeconds;
		}

		/// <summary>
		/// During unlimited stamina it tops up to the maximum and resets LastTime. Otherwise
		/// LastTime is held at now while no regeneration is pending, so time spent full or blocked
		/// never accumulates. Each elapsed period adds one point and moves LastTime by exactly one
		/// period, e.g. after 12 minutes with 5-minute periods: +2, with 2 minutes carried over.
		/// </summary>
		private void CheckIncreaseStamina() {
			if ( Profile.UnlimStaminaEndDate > MainTimer.Now ) {
				if ( ( int )Profile.Stamina.Current < GetMaxStamina( ) ) {
					var diff = GetMaxStamina( ) - ( int )Profile.Stamina.Current;
					Profile.Stamina.Current = ( Profile.Stamina.Current + diff );
					Profile.Stamina.LastTime = MainTimer.Now;
					m_manager.UpdateProfile( );
				}
				return;
			}
			if ( GetSecondsTillStaminaIncrease() == -1 ) {
				Profile.Stamina.LastTime = MainTimer.Now;
			}
			var updated = false;
			var periodSeconds = GetStaminaRegenerationPeriod();
			while ( GetSecondsTillStaminaIncrease() == 0 ) {
				Profile.Stamina.Current += 1;
				Profile.Stamina.LastTime += TimeSpan.FromSeconds( periodSeconds );
				updated = true;
			}
			if ( updated ) {
				m_manager.UpdateProfile();
			}
		}

		public int GetCurrentEnergy() {
			return (int)Profile.Energy.Current;
		}

		public void SetUnlimEnergyTill( DateTime till ) {
			Profile.UnlimEnergyEndDate = till;
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		}
		
		public void ChangeEnergy(int amount) {
			if ( amount < 0 && Profile.UnlimEnergyEndDate > MainTimer.Now ) {
				// Не дает отнять энергию если безлимит
				return;
			}
			var oldEnergy = (int)Profile.Energy.Current;
			var targetEnergy = oldEnergy + amount;
			if (targetEnergy < 0) {
				targetEnergy = 0;
			}

			var maxValue = Math.Max( this.GetMaxEnergy( ), ( int )Profile.Energy.Current );
			if (targetEnergy > maxValue) {
				targetEnergy = maxValue;
			}

			Profile.Energy.Current = targetEnergy;
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
			
			float remainigValue = GetMaxEnergy() - Profile.Energy.Current;
			float targetValue = Profile.Energy.Current;
			if ( GetMaxEnergy() >= targetValue ) {
				GameObjectGameSingleton<NotificationsManager>.GetInstance().ScheduleEventAt( NotificationsManager.NotificationEvent.FIRST_EVENT, System.DateTime.Now.AddSeconds( 5 * 60 * remainigValue ) );
			}
		}
		
		public bool IsEnergyAtMax() {
			return Profile.Energy.Current >= GetMaxEnergy();
		}

		/// <summary>
		/// Only the first MaximumEnergyBonus among the building type's abilities counts.
		/// </summary>
		private int GetBuildingMaxEnergyBonus( UPBuilding building ) {
			foreach ( object a in building.Type.Abilities ) {
				if ( a is Catalog.MaximumEnergyBonus ) {
					return (a as Catalog.MaximumEnergyBonus).Value;
				}
			}
			return 0;
		}

		private int GetTotalMaxEnergyBonus( UPBuilding[] buildings ) {
			return buildings.Aggregate( 0, ( sum, building ) => sum + GetBuildingMaxEnergyBonus( building ) );
		}

		/// <summary>
		/// Base 10 plus the bonuses of the field's buildings and of the buildings on every lake.
		/// </summary>
		public int GetMaxEnergy() {
			int max = 10;
			max += GetTotalMaxEnergyBonus( Profile.Field.Buildings.Objects );
			max += Profile.Lakes.Objects.Aggregate( 0, ( sum, lake ) => sum + GetTotalMaxEnergyBonus( lake.Buildings.Objects ) );
			return max;
		}

		/// <summary>
		/// Always a fixed 300-second period, with no location rule as stamina has.
		/// </summary>
		public int GetSecondsTillEnergyIncrease() {
			return GetSecondsTillNextEvent( ( int )Profile.Energy.Current, GetMaxEnergy( ), Profile.Energy.LastTime, 5 * 60 );
		}

		public int GetSecondsTillEnergyUnlimEnds() {
			return (int)(Profile.UnlimEnergyEndDate - MainTimer.Now).TotalSeconds;
		}

		/// <summary>
		/// Same catch-up scheme as CheckIncreaseStamina, but always with 300-second periods.
		/// </summary>
		private void CheckIncreaseEnergy() {
			if ( Profile.UnlimEnergyEndDate > MainTimer.Now ) {
				if ( ( int )Profile.Energy.Current < GetMaxEnergy( ) ) {
					var diff = GetMaxEnergy( ) - ( int )Profile.Energy.Current;
					Profile.Energy.Current = ( Profile.Energy.Current + diff );
					Profile.Energy.LastTime = MainTimer.Now;
					m_manager.UpdateProfile( );
				}
				return;
			}
			if ( GetSecondsTillEnergyIncrease() == -1 ) {
				Profile.Energy.LastTime = MainTimer.Now;
			}
			bool updated = false;
			while ( GetSecondsTillEnergyIncrease() == 0 ) {
				Profile.Energy.Current += 1;
				Profile.Energy.LastTime += TimeSpan.FromSeconds( 5 * 60 );
				updated = true;
			}
			if ( updated ) {
				m_manager.UpdateProfile();
			}
		}
		
		public int GetAttraction() {
			return Profile.Attraction;
		}
		
		/// <summary>
		/// Sums each lake's attraction and saves only when the total differs from the stored value.
		/// </summary>
		private void CheckAttraction() {
			int attraction = 0;
			foreach ( UPLake lake in Profile.Lakes.Objects ) {
				attraction += m_manager.Lakes.GetLakeAttraction( lake );
			}
			
			if ( Profile.Attraction != attraction ) {
				Profile.Attraction = attraction;
				m_manager.UpdateProfile( );	
			}
		}

		/// <summary>
		/// Returns -1 when the value is full or the period is negative. Otherwise it gives the
		/// seconds until lastTime + period, clamped to 0 when due, e.g. last tick 4 minutes ago
		/// with a 300-second period gives 60.
		/// </summary>
		static private int GetSecondsTillNextEvent( int currentValue, int maxValue, DateTime lastTime, int periodInSeconds ) {
			if ( currentValue >= maxValue || periodInSeconds < 0 ) {
				return -1;
			}
			var diff = lastTime - MainTimer.Now + TimeSpan.FromSeconds( periodInSeconds );
			var diffSeconds = ( int )diff.TotalSeconds;
			if ( diffSeconds < 0 ) {
				diffSeconds = 0;
			}
			return diffSeconds;
		}

	}

}
