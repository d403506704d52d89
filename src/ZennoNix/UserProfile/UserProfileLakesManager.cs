/*
 * Tracks the player's owned lakes and the fish populations in them, and moves each population
 * through timed breeding and removal. Update runs CheckBreeding, which measures the time since
 * each population's GrowthTime against GetTimeToBreed or GetTimeToRemove and then calls
 * CompleteBreeding or CompleteRemoving. The Start, Cancel and Speedup methods read and set the
 * same State and GrowthTime fields, and charge costs through UserProfileResourcesHelper. Profile
 * must be assigned before any lake query, because lookups read it directly. Adding, breeding and
 * removing fish are each gated on owning a particular building.
 */
using System;
using System.Linq;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using UnityEngine;
using Debug = IxleNor.Debug;
using Lake = ZennoNix.Catalog.Lake;

namespace ZennoNix.UserProfile
{
public class UserProfileLakesManager
{
	#region class code

	/// <summary>
	/// Owning profile manager, set once in the constructor; it supplies Buildings and Inventory and
	/// the BeginUpdate/EndUpdate and UpdateProfile calls used around profile changes.
	/// </summary>
	private UserProfileManager	m_manager;
	/// <summary>
	/// Profile whose lakes are read and changed; it stays null until Profile is assigned, and every
	/// lake lookup here dereferences it.
	/// </summary>
	private UPProfile			m_profile;

	/// <summary>
	/// Building ids for the three gates: adding fish needs the level 1 building, breeding the level
	/// 2 one and removing the level 3 one, checked through HaveBuilding and described through
	/// GetLockReasonWithBuildingTitle.
	/// </summary>
	private static string BREEDING_LEVEL_1_BUILDING_ID	= "building.breedingPond";
	private static string BREEDING_LEVEL_2_BUILDING_ID	= "building.fishFarm";
	private static string BREEDING_LEVEL_3_BUILDING_ID	= "building.ichthyologist";

	public UserProfileLakesManager( UserProfileManager manager )
	{
		m_manager = manager;
	}

	public UPProfile Profile {
		get {
			return m_profile;
		}
		set {
			m_profile = value;
		}
	}

	public void Update()
	{
		CheckBreeding();
	}

	/// <summary>
	/// Finds the lake that holds the population, then raises the completion event for each
	/// collection of that lake which includes the species and is now complete. The event fires
	/// whenever the check passes, not only the first time.
	/// </summary>
	private void CheckCollectionComplete( UPFishPopulation newPopulation )
	{
		UPLake compLake = GetLakeOfPopulation(newPopulation);
		// Only collections listing this species are checked, so collections unrelated to the
		// changed population are not announced.
		var collectionsWithSpecies = compLake.LakeDescription.FishCollections.Where(x => x.Collection.FishSpecies.Contains(newPopulation.Species)).ToArray();

		foreach(var collection in collectionsWithSpecies)
		{
			if(IsLakeFishCollectionComplete(compLake, collection))
			{
				GameEventsManager.SharedInstance.OnFishSpeciesCollectionWasCompleted(collection.Collection);
			}
		}
	}

	private void CheckBreeding()
	{
		foreach (UPLake uplake in Profile.Lakes.Objects) {
			foreach (UPFishPopulation population in uplake.FishPopulation.Objects) {
				if (population.State == UPFishPopulation.FP_STATE.Breeding) {
					// GrowthTime is stamped by StartBreeding and StartRemoving, so this is the
					// time spent in the current action. Example: species BreedTime 30 at small
					// amount needs 30 minutes, so after 31 minutes CompleteBreeding runs.
					TimeSpan timeSpent = MainTimer.Now - population.GrowthTime;
					TimeSpan? timeRequred = GetTimeToBreed(population);
					// A null duration (amount none or abundant) means the action never completes
					// on its own here.
					if (timeRequred.HasValue && timeSpent >= timeRequred.Value) {
						CompleteBreeding(population);
					}
				} else if (population.State == UPFishPopulation.FP_STATE.Removing) {
					TimeSpan timeSpent = MainTimer.Now - population.GrowthTime;
					// For small and normal amounts the removal time is zero, so such a removal
					// completes on the first Update after it starts.
					TimeSpan? timeRequred = GetTimeToRemove(population);
					if (timeRequred.HasValue && timeSpent >= timeRequred.Value) {
						CompleteRemoving(population);
					}
				}
			}
		}
	}

	#endregion

	#region buildings / locks

	/// <summary>
	/// Resolves the id to a catalog building and asks the buildings manager whether the player has
	/// one of that type.
	/// </summary>
	private bool HaveBuilding( string buildingId )
	{
		return m_manager.Buildings.HaveBuildingOfType( CatalogManager.Shared.BuildingManager.GetBuilding( buildingId ) );
	}

	/// <summary>
	/// Returns a one-element array whose message is the localized need-building template filled
	/// with the building's localized name.
	/// </summary>
	private ShopAndInventory.AdditionalLockReason[] GetLockReasonWithBuildingTitle( string buildingId )
	{
		var building = CatalogManager.Shared.BuildingManager.GetBuilding( buildingId );
		string buildingName = Localization.Translate( building.XmlModel.Name );
		return new ShopAndInventory.AdditionalLockReason[] {
			new ShopAndInventory.AdditionalLockReason( string.Format( Localization.Translate( "IDS_DIALOG_LAKE_NEED_BUILDING" ), buildingName ) ),
		};
	}

	#region adding
	/// <summary>
	/// Each Is...Unlocked method pairs with a GetLockReasonsFor... method that uses the same
	/// building id, so the lock reason shown names the building that the check needs.
	/// </summary>
	public bool IsFishAddingUnlocked()
	{
		return HaveBuilding( BREEDING_LEVEL_1_BUILDING_ID );
	}

	public ShopAndInventory.AdditionalLockReason[] GetLockReasonsForAdding()
	{
		return GetLockReasonWithBuildingTitle( BREEDING_LEVEL_1_BUILDING_ID );
	}
	#endregion

	#region breeding
	public bool IsFishBreedingUnlocked()
	{
		return HaveBuilding( BREEDING_LEVEL_2_BUILDING_ID );
	}

	public ShopAndInventory.AdditionalLockReason[] GetLockReasonsForBreeding()
	{
		return GetLockReasonWithBuildingTitle( BREEDING_LEVEL_2_BUILDING_ID );
	}
	#endregion

	#region removing
	public bool IsFishRemovingUnlocked()
	{
		return HaveBuilding( BREEDING_LEVEL_3_BUILDING_ID );
	}

	public ShopAndInventory.AdditionalLockReason[] GetLockReasonsForRemoving()
	{
		return GetLockReasonWithBuildingTitle( BREEDING_LEVEL_3_BUILDING_ID );
	}
	#endregion

	#endregion

	#region static

	public bool IsLakeOwned( Lake lakeInfo )
	{
		return GetLakeState( lakeInfo ) != null;
	}

	/// <summary>
	/// Matches a profile lake to the catalog lake with ==; returns the first match, or null when
	/// the lake is not owned.
	/// </summary>
	public static UPLake GetLakeStateStatic( UPProfile profile, Lake lakeInfo )
	{
		return profile.Lakes.Objects.FirstOrDefault( x => x.LakeDescription == lakeInfo );
	}
	#endregion

	public UPLake GetLakeState( Lake lakeInfo )
	{
		return GetLakeStateStatic(m_profile, lakeInfo );
	}


	// @returns an owned lake that lists the specie and has none of it yet, where an inventory fish can be added; null, if none
	public UPLake GetLakeToAddFish( FishSpecies specie )
	{
		// Lakes are tried in profile order, and restricted catalog entries do not count as listing
		// the species.
		return m_profile.Lakes.Objects.FirstOrDefault( x => GetLakeFishPopulation( x, specie ) == null && x.LakeDescription.FishSpecies.Any( y => y.FishSpecies == specie && !y.XmlModel.Restricted ) );
	}

	public void GetLakeBuyPrice( Lake lakeInfo, out int price, out iGUI.Currency currency )
	{
		
		UserProfileResourcesHelper.ExtractCost( lakeInfo.XmlModel.BuyingCost.Cost, out price, out currency );
	}

	#region FishPopulation static

	// @returns null, if not breeded/caught here
	public static UPFishPopulation GetLakeFishPopulation( UPLake lake, FishSpecies specie )
	{
		var uplakeStock = lake.FishPopulation;
		// Populations are looked up by the species' catalog id, so a lake holds at most one
		// population per species as far as this lookup sees.
		return uplakeStock.GetObjectByIdentifier( specie.XmlModel.id );
	}

	public static bool IsFishPopulationFullyOwned( UPFishPopulation population )
	{
		// only AbundAnt or Normal
		return population.Amount == FishSpeciesAmount.normal || population.Amount == FishSpeciesAmount.abundant;
	}

	// check if all fish present
	public static bool IsLakeFishCollectionComplete( UPLake lake, FishCollectionEntry collection )
	{
		// Complete when the number of fully owned species equals the collection's species count.
		// Example: a collection of 3 species where the lake has 2 normal populations and 1 small
		// one gives 2 against 3, so false.
		bool result;
		{
			int attainedCount = GetLakeFishFullyOwnedInCollection(lake, collection);

			int collectionsWholeLength = collection.Collection.FishSpecies.Length;
			result = attainedCount == collectionsWholeLength;
		}

		return result;
	}

	// how many species of the collections are normal or abundant
	public static int GetLakeFishFullyOwnedInCollection( UPLake lake, FishCollectionEntry collection )
	{
		// A species with no population in the lake counts the same as one that is not fully owned.
		int attainedCount = 0;
		foreach( FishSpeciesEntry fse in collection.Species ) {
			var lakePop = GetLakeFishPopulation( lake, fse.FishSpecies );
			if( lakePop != null && IsFishPopulationFullyOwned( lakePop ) ) {
				attainedCount += 1;
			}
		}
		return attainedCount;
	}
	#endregion

	/// <summary>
	/// Counts the catalog lake's unrestricted entries that start with some fish, so it reads the
	/// lake description and not the player's current populations.
	/// </summary>
	public int GetLakeFishInitialCapacityTaken( Lake lake )
	{
		int result = 0;
		foreach( FishSpeciesEntry fse in lake.FishSpecies ) {
			if( fse.XmlModel.Restricted == false && fse.StartAmount != FishSpeciesAmount.none ) {
				result += 1;
			}
		}
		return result;
	}

	public int GetLakeFishCapacityTaken( UPLake lake )
	{
		// Every population takes one slot whatever its amount, so a fresh small population already
		// occupies capacity.
		return lake.FishPopulation.Objects.Length;
	}

	public bool IsLakeFull( UPLake lake )
	{
		// Full once the population count reaches the lake's MaximumFishSpeciesNumber; with a
		// maximum of 5, five populations make the lake full.
		return GetLakeFishCapacityTaken( lake ) >= lake.LakeDescription.XmlModel.MaximumFishSpeciesNumber;
	}

	/// <summary>
	/// Sums the AttractionLevel of every complete collection and of every fully owned population's
	/// species. Example: one complete collection at level 3 plus two normal populations at level 1
	/// gives 5; small populations add nothing.
	/// </summary>
	public int GetLakeAttraction( UPLake lake )
	{
		int attraction = 0;

		foreach( FishCollectionEntry fcEntry in lake.LakeDescription.FishCollections ) {
			if( IsLakeFishCollectionComplete( lake, fcEntry ) ) {
				attraction += (int)fcEntry.Collection.XmlModel.AttractionLevel;
			}
		}
		foreach( UPFishPopulation pop in lake.FishPopulation.Objects ) {
			if ( IsFishPopulationFullyOwned(pop) ) {
				attraction += (int)pop.Species.XmlModel.AttractionLevel;
			}
		}

		return attraction;
	}

	#region Population actions

	// @returns null, if lake of user not found
	public UPLake GetLakeOfPopulation( UPFishPopulation population )
	{
		// Linear scan over every lake, matching the population instance with Contains.
		foreach( UPLake lake in Profile.Lakes.Objects ) {
			if ( lake.FishPopulation.Objects.Contains( population ) ) {
				return lake;
			}
		}
		return null;
	}

	public void GetCostToBreed( UPFishPopulation population, out int amount, out iGUI.Currency currency )
	{
		// Only a normal population is charged its species BreedCost; a small one breeds for free,
		// so the automatic StartBreeding in CreateFishPopulationInLake deducts nothing.
		switch ( population.Amount ) {
		case FishSpeciesAmount.normal:
			UserProfileResourcesHelper.ExtractCost( population.Species.XmlModel.BreedCost.Cost, out amount, out currency );
			break;
		case FishSpeciesAmount.none:
		case FishSpeciesAmount.small:
		case FishSpeciesAmount.abundant:
			amount = 0;
			currency = iGUI.Currency.Coins;
			break;
		default:
			throw new Exception( "Unhandled amount" );
		}
	}

	/// <summary>
	/// A small population takes BreedTime minutes to reach normal and a normal one twice that to
	/// reach abundant. With BreedTime 45 that is 45 and 90 minutes.
	/// </summary>
	public TimeSpan? GetTimeToBreed( UPFishPopulation population )
	{
		switch ( population.Amount ) {
		case FishSpeciesAmount.none:
			return null;
		case FishSpeciesAmount.small:
			return TimeSpan.FromMinutes( population.Species.XmlModel.BreedTime );
		case FishSpeciesAmount.normal:
			return TimeSpan.FromMinutes( 2 * population.Species.XmlModel.BreedTime );
		case FishSpeciesAmount.abundant:
			return null;
		default:
			throw new Exception( "Unhandled amount" );
		}
	}

	/// <summary>
	/// Based on the species BreedCost; a Money price is turned into coins at 250 per unit, rounded
	/// up, so 2 Money becomes 500 Coins and removal is never charged in Money.
	/// </summary>
	public void GetCostToRemove( UPFishPopulation population, out int amount, out iGUI.Currency currency )
	{
		switch ( population.Amount ) {
		case FishSpeciesAmount.small:
		case FishSpeciesAmount.normal:
		case FishSpeciesAmount.abundant:
			UserProfileResourcesHelper.ExtractCost( population.Species.XmlModel.BreedCost.Cost, out amount, out currency );
			if ( currency == iGUI.Currency.Money )
			{
				amount = Mathf.CeilToInt( amount * 250f );
				currency = iGUI.Currency.Coins;
			}
			break;
		case FishSpeciesAmount.none:
			amount = 0;
			currency = iGUI.Currency.Coins;
			break;
		default:
			throw new Exception( "Unhandled amount" );
		}
	}

	/// <summary>
	/// Small and normal populations are removed at once, while taking an abundant population down
	/// takes BreedTime minutes.
	/// </summary>
	public TimeSpan? GetTimeToRemove( UPFishPopulation population )
	{
		switch ( population.Amount ) {
		case FishSpeciesAmount.none:
			return null;
		case FishSpeciesAmount.small:
		case FishSpeciesAmount.normal:
			return TimeSpan.Zero;
		case FishSpeciesAmount.abundant:
			return TimeSpan.FromMinutes( population.Species.XmlModel.BreedTime );
		default:
			throw new Exception( "Unhandled amount" );
		}
	}

	/// <summary>
	/// Prices the remaining breeding time with GetMoneyToFinishTimedAction and factor 3, always in
	/// Money; it relies on GetTimeToBreed giving a value, which holds for small and normal amounts.
	/// </summary>
	public void GetCostToFinishBreeding( UPFishPopulation population, out int amount, out iGUI.Currency currency )
	{
		if ( population.State == UPFishPopulation.FP_STATE.Breeding ) {
			TimeSpan? reqTime = GetTimeToBreed( population );
			TimeSpan spentTime = MainTimer.Now - population.GrowthTime;
			TimeSpan moneyTime = reqTime.Value - spentTime;
			// An overdue action is clamped to zero remaining time: required 60 minutes with 75
			// spent gives minus 15, priced as zero.
			if ( moneyTime.TotalSeconds < 0 ) {
				moneyTime = TimeSpan.Zero;
			}
			amount = UserProfileResourcesHelper.GetMoneyToFinishTimedAction( moneyTime, 3f );
			currency = iGUI.Currency.Money;
		} else {
			amount = 0;
			currency = iGUI.Currency.Money;
		}
	}

	/// <summary>
	/// Same pricing as for breeding; for small and normal amounts the required time is zero, so the
	/// remaining time always clamps to zero.
	/// </summary>
	public void GetCostToFinishRemoving( UPFishPopulation population, out int amount, out iGUI.Currency currency )
	{
		if ( population.State == UPFishPopulation.FP_STATE.Removing ) {
			TimeSpan? reqTime = GetTimeToRemove( population );
			TimeSpan spentTime = MainTimer.Now - population.GrowthTime;
			TimeSpan moneyTime = reqTime.Value - spentTime;
			if ( moneyTime.TotalSeconds < 0 ) {
				moneyTime = TimeSpan.Zero;
			}
			amount = UserProfileResourcesHelper.GetMoneyToFinishTimedAction( moneyTime, 3f );
			currency = iGUI.Currency.Money;
		} else {
			amount = 0;
			currency = iGUI.Currency.Money;
		}
	}

	#endregion

	#region Good Actions

	// buys a lake, returns inserted lake
	public UPLake BuyLake( Lake lakeInfo )
	{
		Debug.Assert( GetLakeState( lakeInfo ) == null, "Lake already owned", "lake: {0}", new object[] { lakeInfo } );

		// The new lake is stamped with the current MainTimer time.
		var lake = new UPLake( lakeInfo, MainTimer.Now );
		Profile.Lakes.AddObject( lake );

		// Charges the lake's buying cost for a quantity of 1, asserting first that the player can
		// pay it.
		UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, lakeInfo.XmlModel.BuyingCost.Cost, 1 );
		UserProfileResourcesHelper.DeductCost( Profile, lakeInfo.XmlModel.BuyingCost.Cost, 1 );

		// The lake-bought event is raised inside the manager's update bracket, as in the other
		// event-raising actions in this class.
		m_manager.BeginUpdate();
		GameEventsManager.SharedInstance.OnLakeWasBought( lakeInfo );
		m_manager.EndUpdate();

		return lake;
	}

	// Implementation of BuyFishToLake and AddFishToLake
	private UPFishPopulation CreateFishPopulationInLake( UPLake lake, FishSpecies specie, FishSpeciesAmount initialAmount )
	{
		// common asserts
		Debug.Assert( GetLakeFishPopulation( lake, specie ) == null, "Fish already present in lake", "lake: {0}\nfish:{1}", new object[] { lake, specie } );
		Debug.Assert( initialAmount != FishSpeciesAmount.none, "Can not create population with 'none' amount", "lake: fish:{1}", new object[] { lake, specie } );
		// The species must have an unrestricted entry in the lake's catalog description.
		var lakeEntry = lake.LakeDescription.FishSpecies.FirstOrDefault( x => x.FishSpecies == specie && x.XmlModel.Restricted == false );
		Debug.Assert( lakeEntry != null, "Lake can not contain fish specie", "lake: {0}\nfish:{1}", new object[] { lake, specie } );

		// creating population
		var result = new UPFishPopulation( specie, MainTimer.Now, initialAmount );
		lake.FishPopulation.AddObject( result );

		// checking breed
		if ( initialAmount == FishSpeciesAmount.small ) {
			// Both callers pass small, so every new population begins breeding toward normal at
			// once.
			StartBreeding( result );
		}

		return result;
	}

	public UPFishPopulation AddFishToLake( UPLake lake, FishSpecies specie )
	{
		// The fish is taken from the inventory and dropped from Profile.Fishes before the
		// population is created in the lake.
		Debug.Assert( m_manager.Inventory.HaveFishInInventory( specie ), "Do not have fish in inventory", "fish:{0}", new object[] { specie } );
		var invFish = m_manager.Inventory.GetFishFromInventory( specie );
		Profile.Fishes.RemoveObject( invFish );

		// breeding
		m_manager.BeginUpdate();
		var result = CreateFishPopulationInLake( lake, specie, FishSpeciesAmount.small );
		GameEventsManager.SharedInstance.OnFishAddedToLake( lake.LakeDescription, specie );

		// The collection check runs inside the same update bracket as the creation and the added
		// event.
		CheckCollectionComplete( result );

		m_manager.EndUpdate();

		return result;
	}

	/// <summary>
	/// Works like AddFishToLake but pays the species BuyingPrice instead of using an inventory
	/// fish, and also raises the species-bought event.
	/// </summary>
	public UPFishPopulation BuyFishToLake( UPLake lake, FishSpecies specie )
	{
		UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, specie.XmlModel.BuyingPrice.Cost, 1 );
		UserProfileResourcesHelper.DeductCost( Profile, specie.XmlModel.BuyingPrice.Cost, 1 );

		// breeding
		m_manager.BeginUpdate();
		var result = CreateFishPopulationInLake( lake, specie, FishSpeciesAmount.small );
		GameEventsManager.SharedInstance.OnFishSpeciesWasBought( specie );
		GameEventsManager.SharedInstance.OnFishAddedToLake( lake.LakeDescription, specie );

		CheckCollectionComplete( result );

		m_manager.EndUpdate();

		return result;
	}

	/// <summary>
	/// Requires an idle population that is neither none nor abundant. It charges GetCostToBreed,
	/// then stamps GrowthTime and sets Breeding, and CheckBreeding measures progress from that
	/// stamp.
	/// </summary>
	public void StartBreeding( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Idle, "Fish population is not idle", "population: {0}", new object[] { population } );
		Debug.Assert( population.Amount != FishSpeciesAmount.none, "Fish population is at 'none' amount", "population: {0}", new object[] { population } );
		Debug.Assert( population.Amount != FishSpeciesAmount.abundant, "Fish population is at max amount", "population: {0}", new object[] { population } );

		{
			int breedAmount;
			iGUI.Currency breedCurrency;
			GetCostToBreed( population, out breedAmount, out breedCurrency );

			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, breedAmount, breedCurrency );
			UserProfileResourcesHelper.DeductCost( Profile, breedAmount, breedCurrency );
		}

		population.GrowthTime = MainTimer.Now;
		population.State = UPFishPopulation.FP_STATE.Breeding;
		m_manager.UpdateProfile();
	}

	/// <summary>
	/// Requires an idle population that is not none. It charges GetCostToRemove, then stamps
	/// GrowthTime and sets Removing.
	/// </summary>
	public void StartRemoving( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Idle, "Fish population is not idle", "population: {0}" );
		Debug.Assert( population.Amount != FishSpeciesAmount.none, "Fish population is at 'none' amount", "population: {0}", new object[] { population } );

		{
			int breedAmount;
			iGUI.Currency breedCurrency;
			GetCostToRemove( population, out breedAmount, out breedCurrency );

			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, breedAmount, breedCurrency );
			UserProfileResourcesHelper.DeductCost( Profile, breedAmount, breedCurrency );
		}

		population.GrowthTime = MainTimer.Now;
		population.State = UPFishPopulation.FP_STATE.Removing;
		m_manager.UpdateProfile();
	}

	/// <summary>
	/// A small population is deleted from its lake outright; any other goes back to Idle with its
	/// amount unchanged. Nothing charged in StartBreeding is returned.
	/// </summary>
	public void CancelBreeding( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Breeding, "Fish population is not breeding", "population: {0}", new object[] { population } );

		UPLake lakeOfPopulation = GetLakeOfPopulation( population );
		Debug.Assert( lakeOfPopulation != null, "Lake of population is null", "population: {0}", new object[] { population } );

		if ( population.Amount == FishSpeciesAmount.small ) {
			lakeOfPopulation.FishPopulation.RemoveObject( population );
		}
		population.State = UPFishPopulation.FP_STATE.Idle;
		m_manager.UpdateProfile();
	}

	/// <summary>
	/// Returns the population to Idle with its amount unchanged; nothing charged in StartRemoving
	/// is returned.
	/// </summary>
	public void CancelRemoving( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Removing, "Fish population is not removing", "population: {0}", new object[] { population } );
		population.State = UPFishPopulation.FP_STATE.Idle;
		m_manager.UpdateProfile();
	}

	/// <summary>
	/// Moves the amount up one step, small to normal or normal to abundant. Only the
	/// small-to-normal step re-runs the collection check, because that is when the population
	/// becomes fully owned.
	/// </summary>
	public void CompleteBreeding( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Breeding, "Fish population is not breeding", "population: {0}", new object[] { population } );

		population.State = UPFishPopulation.FP_STATE.Idle;
		switch ( population.Amount ) {
		case FishSpeciesAmount.none:
			break;
        case FishSpeciesAmount.small :
            population.Amount = FishSpeciesAmount.normal;
            m_manager.BeginUpdate();
            CheckCollectionComplete( population );
            m_manager.EndUpdate();
            break;
        case FishSpeciesAmount.normal:
			population.Amount = FishSpeciesAmount.abundant;
			break;
		case FishSpeciesAmount.abundant:
			break;
		default:
			throw new Exception( "Unhandled amount" );
		}
	}

	/// <summary>
	/// Moves the amount down: abundant becomes normal, while none, small and normal populations are
	/// deleted from the lake. The removal event is raised in every case, after the change.
	/// </summary>
	public void CompleteRemoving( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Removing, "Fish population is not removing", "population: {0}", new object[] { population } );

		UPLake lakeOfPopulation = GetLakeOfPopulation( population );
		Debug.Assert( lakeOfPopulation != null, "Lake of population is null", "population: {0}", new object[] { population } );

		population.State = UPFishPopulation.FP_STATE.Idle;
		switch ( population.Amount ) {
		case FishSpeciesAmount.none:
		case FishSpeciesAmount.small:
		case FishSpeciesAmount.normal:
			lakeOfPopulation.FishPopulation.RemoveObject( population );
			break;
		case FishSpeciesAmount.abundant:
			population.Amount = FishSpeciesAmount.normal;
			break;
		default:
			throw new Exception( "Unhandled amount" );
		}

		m_manager.BeginUpdate();
		GameEventsManager.SharedInstance.OnRemoveFishFromLake( lakeOfPopulation.LakeDescription, population.Species );
		m_manager.EndUpdate();
	}

	/// <summary>
	/// Charges Money for the remaining breeding time, then completes the breeding at once.
	/// </summary>
	public void SpeedupBreeding( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Breeding, "Fish population is not breeding", "population: {0}", new object[] { population } );

		int cost;
		iGUI.Currency currency;
		GetCostToFinishBreeding( population, out cost, out currency );

		UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, cost, currency );
		UserProfileResourcesHelper.DeductCost( Profile, cost, currency );

		m_manager.BeginUpdate();
		CompleteBreeding( population );
		m_manager.EndUpdate();
	}

	/// <summary>
	/// Charges Money for the remaining removal time, which is zero for small and normal amounts,
	/// then completes the removal at once.
	/// </summary>
	public void SpeedupRemoving( UPFishPopulation population )
	{
		Debug.Assert( population.State == UPFishPopulation.FP_STATE.Removing, "Fish population is not removing", "population: {0}", new object[] { population } );

		int cost;
		iGUI.Currency currency;
		GetCostToFinishRemoving( population, out cost, out currency );

		UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins( Profile, cost, currency );
		UserProfileResourcesHelper.DeductCost( Profile, cost, currency );

		m_manager.BeginUpdate();
		CompleteRemoving( population );
		m_manager.EndUpdate();
	}

	#endregion

	#region FishStock

	/// <summary>
	/// Returns either an empty array or one large stock of a random abundant species from the
	/// building's lake. With no abundant population nothing is granted. If no lake in the profile
	/// has a LastFishStock set, one stock is granted at once; otherwise a random roll is made
	/// against a chance that grows with elapsed days.
	/// </summary>
	public UPLargeStockOfFishes[] CheckGenerateLargeStockOfFish( UPBuilding building )
	{
		var lakeOfBuilding = m_manager.Buildings.GetLakeOfBuilding( building );
		Debug.Assert( lakeOfBuilding != null, "Only lake buildings can have FishStock generation feature", "building: {0}", new object[] { building } );
		
		var daysMultiplier = 0.14f;
		var maxFishNumber = lakeOfBuilding.LakeDescription.XmlModel.MaximumFishSpeciesNumber;
		var buildingCount = lakeOfBuilding.LakeDescription.GetAllBuildingSlots().Length;
		// Days since this lake's last fish stock, used in the chance formula.
		var daysFishStockAccumulation = (float)( MainTimer.Now.Subtract( lakeOfBuilding.LastFishStock ).TotalDays );
		
		var population = lakeOfBuilding.FishPopulation.Objects;
		var abundantSpecies = population.Where(x => x.Amount == FishSpeciesAmount.abundant).ToArray();

		if ( abundantSpecies.Length > 0 ) {

			var profile = m_manager.GetProfile();
			var allLakes = profile.Profile.Lakes.Objects;
			var anyLake = false;
			for( int i=0; i < allLakes.Length; ++i ) {
				// DateTime.MinValue marks a lake that has never had a fish stock.
				if ( allLakes[ i ].LastFishStock != DateTime.MinValue ) {
					anyLake = true;
					break;
				}
			}

			if ( anyLake == false ) {
				// The integer Random.Range excludes its upper bound, so the index always falls
				// inside abundantSpecies.
				return new UPLargeStockOfFishes[] {
					new UPLargeStockOfFishes( abundantSpecies [ UnityEngine.Random.Range( 0, abundantSpecies.Length ) ].Species ),
				};
			}
			float fishFilledRatio = abundantSpecies.Length / (float)maxFishNumber;
			float buildingRatio = 1.0f / buildingCount;
			// The chance is 1 - e^(-0.14 * days * fill * 1/buildings). Example: 10 days, 2
			// abundant out of a maximum of 5 (fill 0.4) and 2 building slots (0.5) give e^-0.28 ≈
			// 0.756, so a chance of about 0.244.
			float chance = 1.0f - Mathf.Pow( 2.718281828f, -daysMultiplier * daysFishStockAccumulation * fishFilledRatio * buildingRatio );
			UnityEngine.Debug.LogWarning( string.Format( "Stock generation chance: {0}, days {1}, fill {2}, buildings {3}", chance, daysFishStockAccumulation, fishFilledRatio, buildingRatio ) );
			if ( chance > UnityEngine.Random.Range( 0.0f, 1.0f ) ) {
				return new UPLargeStockOfFishes[] {
					new UPLargeStockOfFishes( abundantSpecies [ UnityEngine.Random.Range( 0, abundantSpecies.Length ) ].Species ),
				};
			}
		}

		// An empty array means no stock was generated this time.
		return new UPLargeStockOfFishes[ 0 ];
	}

	#endregion
}

}
