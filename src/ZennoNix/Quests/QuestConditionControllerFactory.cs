/*
 * Maps each catalog condition type to a controller. A few types have their own controller classes;
 * the rest get a count or flag controller with a watch built here. Each watch subscribes a handler
 * to a GameEventsManager event, or to profile updates, and returns the action that removes it; the
 * controller keeps that action and calls it on Reset. Event watches count matching events from
 * then on, while profile watches set progress from the current profile at once and again on each
 * update. Condition filters are matched by reference, with null meaning any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;
using IxleNor;
using iGUI;

namespace ZennoNix.Quests
{
	/// <summary>
	/// Creates the controller of a quest condition: each condition counts the game event, or
	/// re-checks the profile state, that it names, with the filters its catalog wrapper holds
	/// (a null filter accepts anything).
	/// </summary>
	public static class QuestConditionControllerFactory
	{
		private static GameEventsManager Events { get { return GameEventsManager.SharedInstance; } }

		public static IQuestConditionController CreateQuestConditionController(IQuestCondition condition,
			Action<IQuestConditionController> ready, Action<IQuestConditionController> updated, UPQuestConditionState state, UPProfile profile)
		{
			// Both helpers capture this call's arguments. The controller's constructor calls the
			// watch once, passing the controller itself (count) or its completion action (flag).
			// The cast means every condition routed to count must implement
			// ICountableQuestCondition.
			Func<Func<CountQuestConditionController, Action>, IQuestConditionController> count =
				watch => new CountQuestConditionController((ICountableQuestCondition)condition, ready, updated, state, watch);
			Func<Func<Action, Action>, IQuestConditionController> flag =
				watch => new FlagQuestConditionController(condition, ready, updated, state, watch);

			switch (condition)
			{
				case AcquireLargeStockOfFishQC qc: return new AcquireLargeStockOfFishQuestConditionController(qc, ready, updated, state);
				case AddFishToLakeQC qc: return new AddFishToLakeQuestConditionController(qc, ready, updated, state);
				case AskForHelpQC qc: return new AskForHelpQuestConditionController(qc, ready, updated, state);
				case BuildBuildingQC qc:
					// The handler is kept in a local so that the returned action removes exactly
					// the same delegate; this pattern recurs in the cases below.
					return count(c => { Action<Building> h = b => { if (Is(qc.Object, b)) c.Add(1); }; Events.BuildingWasBuilt += h; return () => Events.BuildingWasBuilt -= h; });
				case UpgradeBuildingQC qc:
					return count(c => { Action<Building> h = b => { if (Is(qc.Object, b)) c.Add(1); }; Events.BuildingWasUpgraded += h; return () => Events.BuildingWasUpgraded -= h; });
				case BuyFishSpeciesQC qc:
					return flag(done => { Action<FishSpecies> h = s => { if (Is(qc.Object, s)) done(); }; Events.FishSpeciesWasBought += h; return () => Events.FishSpeciesWasBought -= h; });
				case BuyInventoryQC qc:
					// Inventory is matched on the item's catalog type, not on the item instance.
					return count(c => { Action<UPBaseItem> h = i => { if (Is(qc.Object, i.BaseItemType)) c.Add(1); }; Events.InventoryWasBought += h; return () => Events.InventoryWasBought -= h; });
				case SellInventoryQC qc:
					return count(c => { Action<UPBaseItem, int, Currency> h = (i, p, cur) => { if (Is(qc.Object, i.BaseItemType)) c.Add(1); }; Events.InventoryWasSold += h; return () => Events.InventoryWasSold -= h; });
				case BuyLakeQC qc:
					return flag(done => { Action<Lake> h = l => { if (Is(qc.Object, l)) done(); }; Events.LakeWasBought += h; return () => Events.LakeWasBought -= h; });
				case CatchFishesQC qc:
					return count(c =>
					{
						// A ten-argument delegate, so the fish event can carry the whole catch
						// context.
						IxleNor.Action<FishSpecies, bool, bool, float, FishingLocation, Lure, Baits, FishFood[], ReelAndLine, Rod> h =
							(species, trophy, roe, weight, location, lure, baits, foods, reel, rod) =>
							{
								// Every filter must pass for the catch to count. A set fish food
								// must be among the foods used, and the nullable flags and minimum
								// weight apply only when given. Example: with IsTrophy true and
								// WeightAtLeast 2.5, a 3.0 trophy counts, but a non-trophy or a
								// 2.0 trophy does not.
								if (Is(qc.FishSpecies, species) && Is(qc.FishingLocation, location) && Is(qc.Lure, lure) && Is(qc.Baits, baits)
									&& Is(qc.ReelAndLine, reel) && Is(qc.Rod, rod) && (qc.FishFood == null || (foods != null && foods.Contains(qc.FishFood)))
									&& (qc.IsMonster == null || qc.IsMonster.Value == species.XmlModel.IsMonster)
									&& (qc.IsTrophy == null || qc.IsTrophy.Value == trophy) && (qc.WithHardROE == null || qc.WithHardROE.Value == roe)
									&& (qc.WeightAtLeast == null || weight >= qc.WeightAtLeast.Value))
								{
									c.Add(1);
								}
							};
						Events.FishWasCaught += h;
						return () => Events.FishWasCaught -= h;
					});
				case FishWasCaughtQC qc:
					return count(c =>
					{
						IxleNor.Action<FishSpecies, bool, bool, float, FishingLocation, Lure, Baits, FishFood[], ReelAndLine, Rod> h =
							(species, trophy, roe, weight, location, lure, baits, foods, reel, rod) => { if (Is(qc.FishSpecies, species)) c.Add(1); };
						Events.FishWasCaught += h;
						return () => Events.FishWasCaught -= h;
					});
				case CatchLootQC qc:
					return count(c => { Action<FishingLocation> h = l => { if (Is(qc.Object, l)) c.Add(1); }; Events.LootWasCaught += h; return () => Events.LootWasCaught -= h; });
				case ClearPlantQC qc:
					return count(c => { Action<UPPlant, BaseInventoryItem[]> h = (p, items) => { if (IsPlantOfType(p, qc.Object)) c.Add(1); }; Events.PlantWasCleared += h; return () => Events.PlantWasCleared -= h; });
				case ClearingFindingsQC qc:
					// Counts the items found, not the clearings: a clearing that yields 3 items
					// adds 3, and a null array adds 0, which leaves the number unchanged.
					return count(c => { Action<UPPlant, BaseInventoryItem[]> h = (p, items) => c.Add(items == null ? 0 : items.Length); Events.PlantWasCleared += h; return () => Events.PlantWasCleared -= h; });
				case CollectBaitsFromBuildingsQC qc:
					return count(c => { Action h = () => c.Add(1); Events.BaitsWasCollectedFromBuilding += h; return () => Events.BaitsWasCollectedFromBuilding -= h; });
				case CollectFromBuildingsQC qc:
					// With a Coins filter, the coins collected are counted (a collection of 50
					// adds 50); without it, each collection counts 1.
					return count(c => { Action<Building, int> h = (b, coins) => { if (Is(qc.Building, b)) c.Add(qc.Coins != null ? coins : 1); }; Events.MoneyWasCollectedFromBuilding += h; return () => Events.MoneyWasCollectedFromBuilding -= h; });
				case CompetitonResultQC qc:
					// A lower place is better: with MinPlace 3, places 1 to 3 count and place 4
					// does not.
					return count(c => { Action<UPUser, int> h = (u, place) => { if (place <= qc.MinPlace) c.Add(1); }; Events.RecordCompetitionResultReceived += h; return () => Events.RecordCompetitionResultReceived -= h; });
				case FriendCompetitonResultQC qc:
					return count(c =>
					{
						// The set lives only as long as this watch, so with IsUniqueFriends a
						// friend counts at most once per controller; HashSet.Add returns false for
						// a friend already seen.
						var friends = new HashSet<string>();
						Action<UPFriend, int> h = (f, place) =>
						{
							if (place <= qc.MinPlace && (!qc.IsUniqueFriends || friends.Add(f.UserId)))
							{
								c.Add(1);
							}
						};
						Events.FriendRecordCompetitionResultReceived += h;
						return () => Events.FriendRecordCompetitionResultReceived -= h;
					});
				case RecordAttemptQC qc:
					return count(c => { Action<UPUser, int> h = (u, place) => c.Add(1); Events.RecordCompetitionResultReceived += h; return () => Events.RecordCompetitionResultReceived -= h; });
				case CompleteFishSpeciesCollectionQC qc:
					return count(c => { Action<FishSpeciesCollection> h = fc => { if (Is(qc.Object, fc)) c.Add(1); }; Events.FishSpeciesCollectionWasCompleted += h; return () => Events.FishSpeciesCollectionWasCompleted -= h; });
				case CompleteLootsCollectionQC qc:
					return count(c => { Action<LootsCollection> h = lc => { if (Is(qc.Object, lc)) c.Add(1); }; Events.LootsCollectionWasCompleted += h; return () => Events.LootsCollectionWasCompleted -= h; });
				case EarnCoinsQC qc:
					return count(c =>
					{
						// Coins earned are the rises of the balance seen since the quest started.
						int last = profile.Coins;
						// Example: starting at 100 coins, updates to 130, 90 and 120 add 30,
						// nothing and 30, because a drop moves the baseline down.
						Action<UPProfile> h = p => { if (p.Coins > last) c.Add(p.Coins - last); last = p.Coins; };
						Events.UserProfileWasUpdated += h;
						return () => Events.UserProfileWasUpdated -= h;
					});
				case FishingFriendLakeQC qc:
					// A null FriendID accepts any friend; otherwise the user ID must equal it.
					return count(c => { Action<UPUser, FishingLocation> h = (u, l) => { if (qc.FriendID == null || qc.FriendID == u.UserId) c.Add(1); }; Events.FishingInFriendLake += h; return () => Events.FishingInFriendLake -= h; });
				case HelpFriendInBuildingsQC qc:
					return count(c => { Action<UPFriend> h = f => { if (qc.FriendID == null || qc.FriendID == f.UserId) c.Add(1); }; Events.HelpFriendInBuildings += h; return () => Events.HelpFriendInBuildings -= h; });
				case VisitFriendQC qc:
					return count(c => { Action<UPFriend> h = f => { if (qc.FriendID == null || qc.FriendID == f.UserId) c.Add(1); }; Events.VisitFriend += h; return () => Events.VisitFriend -= h; });
				case GiveGiftsQC qc:
					return count(c => { Action h = () => c.Add(1); Events.GiftWasSend += h; return () => Events.GiftWasSend -= h; });
				case GetInvitationQC qc:
					return flag(done => { Action<TournamentInvitation> h = i => { if (Is(qc.Object, i)) done(); }; Events.InvitationWasReceived += h; return () => Events.InvitationWasReceived -= h; });
				case JoinTournamentQC qc:
					return count(c => { Action<Tournament> h = t => { if (Is(qc.Object, t)) c.Add(1); }; Events.TournamentWasJoined += h; return () => Events.TournamentWasJoined -= h; });
				case WinTournamentQC qc:
					return count(c => { Action<Tournament> h = t => { if (Is(qc.Object, t)) c.Add(1); }; Events.TournamentWasWon += h; return () => Events.TournamentWasWon -= h; });
				case RemoveFishFromLakeQC qc:
					return flag(done => { Action<Lake, FishSpecies> h = (l, s) => { if (Is(qc.Lake, l) && Is(qc.FishSpecies, s)) done(); }; Events.RemoveFishFromLake += h; return () => Events.RemoveFishFromLake -= h; });
				case RiseReputationQC qc:
					return count(c =>
					{
						// The event carries the new reputation: the rises since the quest started count.
						int last = profile.Reputation;
						// Example: starting at reputation 10, events of 15, 12 and 14 add 5,
						// nothing and 2.
						Action<int> h = reputation => { if (reputation > last) c.Add(reputation - last); last = reputation; };
						Events.ReputationWasRised += h;
						return () => Events.ReputationWasRised -= h;
					});
				case SellLargeStockOfFishQC qc:
					// Adds the number of fish in the sold stock rather than 1 per sale.
					return count(c => { Action<UPLargeStockOfFishes, int, Currency> h = (s, p, cur) => c.Add(s.Count); Events.LargeStockOfFishWereSold += h; return () => Events.LargeStockOfFishWereSold -= h; });
				case ServeClientsQC qc:
					return count(c => { Action<ClientType, Reward> h = (t, r) => { if (Is(qc.Object, t)) c.Add(1); }; Events.ClientWasServed += h; return () => Events.ClientWasServed -= h; });
				case TravelToLocationQC qc:
					return flag(done => { Action<FishingLocation> h = l => { if (Is(qc.Object, l)) done(); }; Events.UserWasTravelledToFishingLocation += h; return () => Events.UserWasTravelledToFishingLocation -= h; });
				case UseFishFoodQC qc:
					return count(c => { Action<FishFood> h = f => { if (Is(qc.Object, f)) c.Add(1); }; Events.FishFoodWasUsed += h; return () => Events.FishFoodWasUsed -= h; });
				// These flag conditions are met by any occurrence of their event; OnEvent hands
				// the completion action itself to the event.
				case FishEscapedQC qc: return flag(done => OnEvent(done, a => Events.FishWasEscaped += a, a => Events.FishWasEscaped -= a));
				case FixItemQC qc: return flag(done => OnEvent(done, a => Events.ItemWasFixed += a, a => Events.ItemWasFixed -= a));
				case HaveNewNeighbourQC qc: return flag(done => OnEvent(done, a => Events.HaveNewFriend += a, a => Events.HaveNewFriend -= a));
				case WaitEnergyRestoringQC qc: return flag(done => OnEvent(done, a => Events.EnergyWasRestored += a, a => Events.EnergyWasRestored -= a));
				case HurryByAskingHelpQC qc: return flag(done => OnEvent(done, a => Events.HurryByAskingHelp += a, a => Events.HurryByAskingHelp -= a));
				// Profile states: checked at once and on every profile update.
				case HasBuildingQC qc:
					// Uses Set rather than Add: progress is the number of matching buildings owned
					// now, clamped by the controller to its target, so it can also go down until
					// the goal is reached.
					return count(c => OnProfile(profile, p => c.Set(UserProfileBuildingsManager.GetAllBuildingsFromProfile(p).Count(b => Is(qc.Object, b.Type)))));
				case NoBuildingQC qc:
					// Met when no building of the type exists; with a null filter, met only when
					// the profile has no buildings at all.
					return flag(done => OnProfile(profile, p => { if (!UserProfileBuildingsManager.GetAllBuildingsFromProfile(p).Any(b => Is(qc.Object, b.Type))) done(); }));
				case HasInInventoryQC qc:
					// Countable items add their amount and other items add 1 each: stacks of 5 and
					// 3 plus one single item give 9.
					return count(c => OnProfile(profile, p => c.Set(p.Items.Objects.Where(i => Is(qc.Object, i.BaseItemType)).Sum(i => i is IUPCountableItem ? ((IUPCountableItem)i).Amount : 1))));
				case NoInInventoryQC qc:
					return flag(done => OnProfile(profile, p => { if (!p.Items.Objects.Any(i => Is(qc.Object, i.BaseItemType))) done(); }));
				case HasFishInInventoryQC qc:
					return flag(done => OnProfile(profile, p => { if (p.Fishes.Objects.Any(f => Is(qc.Object, f.Species))) done(); }));
				case HasSponsorQC qc:
					// A null sponsor filter is met by any sponsor; otherwise only by that
					// sponsor's catalog id being in the profile.
					return flag(done => OnProfile(profile, p => { if (qc.Object == null ? p.Sponsors.Objects.Length > 0 : p.Sponsors.IsObjectExists(qc.Object.XmlModel.id)) done(); }));
				case HasResourceQC qc:
					// All four thresholds must be reached at the same time.
					return flag(done => OnProfile(profile, p => { if (p.Coins >= qc.Coins && p.Money >= qc.Money && p.Reputation >= qc.Reputation && p.Attraction >= qc.Attraction) done(); }));
				case FishSpeciesAmountQC qc:
					return flag(done => OnProfile(profile, p =>
					{
						// Met when some matching lake holds at least the required amount of a
						// matching species; both amounts are compared as ints.
						if (p.Lakes.Objects.Any(l => Is(qc.Lake, l.LakeDescription) && l.FishPopulation.Objects.Any(f => Is(qc.FishSpecies, f.Species) && (int)f.Amount >= (int)qc.Amount)))
							done();
					}));
			}
			// A condition type with no case asserts and yields null.
			Debug.Assert(false, "Unexpected Quest Condition Type " + condition.GetType());
			return null;
		}

		/// <summary>
		/// A null filter matches anything; catalog objects are one instance each, so a match is the same object.
		/// </summary>
		private static bool Is(object filter, object value)
		{
			// Both parameters are typed object so one helper serves every filter type;
			// ReferenceEquals ignores any overridden Equals.
			return filter == null || ReferenceEquals(filter, value);
		}

		/// <summary>
		/// A plant's slot type, looked up by its slot index on the field and the lakes' maps.
		/// </summary>
		private static bool IsPlantOfType(UPPlant plant, PlantSlotType slotType)
		{
			// A slot-type filter matches when any slot, on the field map or on any lake, has the
			// plant's slot index and that type. Example: a plant at index 4 matches if the field
			// or any lake has a slot 4 of that type.
			var site = CatalogManager.Shared.PlayerSiteManager;
			return slotType == null || site.FieldMap.PlantSlots.Concat(site.GetAllLakes().SelectMany(lake => lake.PlantSlots))
				.Any(slot => slot.XmlModel.Index == plant.SlotIndex && slot.SlotType == slotType);
		}

		/// <summary>
		/// The same done delegate is both added and removed, so the removal finds it.
		/// </summary>
		private static Action OnEvent(Action done, Action<Action> subscribe, Action<Action> unsubscribe)
		{
			subscribe(done);
			return () => unsubscribe(done);
		}

		private static Action OnProfile(UPProfile profile, Action<UPProfile> check)
		{
			// The subscription comes before the first check, and the check runs synchronously
			// here, so a state that is already met is reported while the controller is still being
			// built. QuestController.Init waits to report the quest until all its controllers
			// exist.
			Events.UserProfileWasUpdated += check;
			check(profile);
			return () => Events.UserProfileWasUpdated -= check;
		}
	}
}
