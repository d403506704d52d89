/*
 * A central hub that carries gameplay, social, purchase and application events from the code that
 * detects them to the code that reacts to them. Every public event has a matching On... method,
 * and because these are C# events, outside code can only subscribe or unsubscribe, so calling an
 * On... method is the only way to raise one. Each On... method first writes an info line to the
 * class logger and then invokes the event only if it has subscribers. Producers and listeners must
 * use the same object, normally SharedInstance, or raised events will not reach the listeners.
 * Subscribers run synchronously on the caller's thread, in subscription order.
 */
using System;
using iGUI;
using IxleNor;
using log4net;
using ZennoNix.UserProfile;

// ncrunch: no coverage start
namespace ZennoNix
{
    /// <summary>
    /// No constructor is declared, so the default public one exists and `new GameEventsManager()`
    /// compiles. Such an instance has its own separate subscriber lists, which are unrelated to
    /// SharedInstance.
    /// </summary>
    public class GameEventsManager
    {
        /// <summary>
        /// Field-like events: inside this class each name refers to its backing delegate, which is
        /// null until the first handler is added. That is why every On... method compares the event
        /// with null before invoking it.
        /// </summary>
        public event System.Action<Catalog.Quest> QuestCompleted;
        /// <summary>
        /// Arguments are the quest, the index of the condition that was completed, and the shiners
        /// amount, in that order, as passed by OnQuestConditionCompletedForMoney.
        /// </summary>
        public event System.Action<Catalog.Quest, int, int> QuestConditionCompletedForMoney;
        public event System.Action UserLogin;
        public event System.Action<Catalog.Lake, Catalog.FishSpecies> FishAddedToLake;
        public event System.Action HelpWasAsked;
        public event System.Action<Catalog.Building> BuildingWasBuilt;
        /// <summary>
        /// Arguments are the building, the amount, and the currency that amount is counted in.
        /// </summary>
        public event System.Action<Catalog.Building, int, Currency> BuildingWasSold;
        public event System.Action<UPBaseItem> InventoryWasBought;
        public event System.Action<Catalog.FishSpecies> FishSpeciesWasBought;
        public event System.Action<Catalog.Lake> LakeWasBought;
        /// <summary>
        /// This event uses IxleNor.Action instead of System.Action because it carries ten
        /// parameters. The .NET 3.5 profile only defines System.Action for up to four generic
        /// arguments.
        /// </summary>
        public event IxleNor.Action<Catalog.FishSpecies, bool, bool, float, Catalog.FishingLocation, Catalog.Lure, Catalog.Baits, Catalog.FishFood[], Catalog.ReelAndLine, Catalog.Rod> FishWasCaught;
        /// <summary>
        /// Carries only the location where the loot was caught; the loot item itself is not part of
        /// the event.
        /// </summary>
        public event System.Action<Catalog.FishingLocation> LootWasCaught;
        /// <summary>
        /// The second argument is the array of findings passed to OnPlantWasCleared. This class
        /// does not inspect it, so subscribers get whatever the caller supplied, including null or
        /// an empty array.
        /// </summary>
        public event System.Action<UPPlant, Catalog.BaseInventoryItem[]> PlantWasCleared;
        public event System.Action BaitsWasCollectedFromBuilding;
        public event System.Action<Catalog.Building, int> MoneyWasCollectedFromBuilding;
        public event System.Action<Catalog.FishSpeciesCollection> FishSpeciesCollectionWasCompleted;
        public event System.Action<Catalog.LootsCollection> LootsCollectionWasCompleted;
        public event System.Action<UPUser, Catalog.FishingLocation> FishingInFriendLake;
        public event System.Action ItemWasFixed;
        public event System.Action FishWasEscaped;
        public event System.Action<Catalog.TournamentInvitation> InvitationWasReceived;
        public event System.Action GiftWasSend;
        public event System.Action HaveNewFriend;
        public event System.Action<UPFriendRequest> FriendRequestWasSent;
        /// <summary>
        /// The int is the shiners reward named in OnFriendWasResponded.
        /// </summary>
        public event System.Action<UPFriend, int> FriendWasResponded;
        /// <summary>
        /// The single int is a shiners bonus, not a friend or request id.
        /// </summary>
        public event System.Action<int> FriendRequestWasAccepted;
        public event System.Action<UPFriend> HelpFriendInBuildings;
        public event System.Action HurryByAskingHelp;
        public event System.Action<Catalog.Tournament> TournamentWasJoined;
        /// <summary>
        /// The int is the place the player finished in.
        /// </summary>
        public event System.Action<Catalog.Tournament, int> TournamentWasEnded;
        public event System.Action<Catalog.Lake, Catalog.FishSpecies> RemoveFishFromLake;
        public event System.Action<int> ReputationWasRised;
        public event System.Action<UPBaseItem, int, Currency> InventoryWasSold;
        public event System.Action<UPLargeStockOfFishes, int, Currency> LargeStockOfFishWereSold;
        public event System.Action<UPFish, int, Currency> FishWereSold;
        public event System.Action<Catalog.ClientType, Catalog.Reward> ClientWasServed;
        public event System.Action<Catalog.FishingLocation> UserWasTravelledToFishingLocation;
        public event System.Action<Catalog.Building> BuildingWasUpgraded;
        public event System.Action<Catalog.FishFood> FishFoodWasUsed;
        public event System.Action<UPFriend> VisitFriend;
        public event System.Action EnergyWasRestored;
        public event System.Action<Catalog.Tournament> TournamentWasWon;
        public event System.Action<UPProfile> UserProfileWasUpdated;
        public event System.Action WorldMapOpened;
        public event System.Action CountryMapOpened;
        public event System.Action SiteViewOpened;
        public event System.Action NewGameDayBecame;
        public event System.Action LevelWasUp;
        public event System.Action<UPLargeStockOfFishes> ReceviedLargeStockOfFishes;

        /// <summary>
        /// Arguments are the user and their place. The matching On... method dereferences the user
        /// while logging.
        /// </summary>
        public event System.Action<UPUser, int> RecordCompetitionResultReceived;
        /// <summary>
        /// Same shape as RecordCompetitionResultReceived but for a UPFriend. This is the only event
        /// whose On... method explicitly allows a null first argument.
        /// </summary>
        public event System.Action<UPFriend, int> FriendRecordCompetitionResultReceived;

        /// <summary>
        /// Arguments are the reward that was bought and a free-form product label string.
        /// </summary>
        public event System.Action<Catalog.Reward, String> ProductWasPurchased;
        /// <summary>
        /// The int is the number of shiners, as named by OnAdVideoWasViewed.
        /// </summary>
        public event System.Action<int> AdVideoWasViewed;

        /// <summary>
        /// Arguments are width, height and whether full-screen mode is on.
        /// </summary>
        public event System.Action<int, int, bool> FullScreenModeChanged;

        // Promo Screens Event
        public event System.Action<String> PromoDetailsWasClicked;

        // Application
        public event System.Action<bool> ApplicationPause;

        // Inapps
        public event System.Action<int, int, Currency> CoinsWasBought;
        /// <summary>
        /// Arguments are the amount bought, then its price and the price's currency.
        /// ExperienceWasBought and CoinsWasBought use the same order.
        /// </summary>
        public event System.Action<int, int, Currency> ReputationWasBought;
        public event System.Action<int, int, Currency> ExperienceWasBought;

        // Global tournaments
        public event System.Action<String, int, Currency> GlobalTournamentJoin;


        /// <summary>
        /// Backing field for SharedInstance. It stays null until the first read of that property.
        /// </summary>
        private static GameEventsManager _instance;

        /// <summary>
        /// The `??` returns the existing instance, or assigns a new one and returns it. Every
        /// caller after the first therefore gets the same object and the same subscriber lists.
        /// </summary>
        public static GameEventsManager SharedInstance {
            get { return _instance ?? (_instance = new GameEventsManager()); }
        }

        /// <summary>
        /// One static logger shared by all instances. Every On... method writes to it before
        /// notifying subscribers, so the event appears in the log even when nobody is listening.
        /// </summary>
        private static ILog LOG = LogManager.GetLogger(typeof(GameEventsManager));

        /// <summary>
        /// The log call reads quest.XmlModel.id, so a null quest throws NullReferenceException
        /// here, before any subscriber runs. Most On... methods below share this precondition for
        /// the arguments they log.
        /// </summary>
        public void OnQuestCompleted(Catalog.Quest quest)
        {
            LOG.Info("OnQuestCompleted: " + quest.XmlModel.id);
            // With no subscribers the delegate is null, and invoking it would throw. The check
            // turns "nobody listening" into a no-op after the log line.
            if (QuestCompleted != null)
                QuestCompleted(quest);
        }

        /// <summary>
        /// All three values go into the log before subscribers are called. For example, condition
        /// index 2 and 50 shiners log as "condition index: 2, shinersAmount: 50".
        /// </summary>
        public void OnQuestConditionCompletedForMoney(Catalog.Quest quest, int conditionIndex, int shinersAmount)
        {
            LOG.InfoFormat("OnQuestConditionCompletedForMoney, quest.id: {0}, condition index: {1}, shinersAmount: {2}", quest.XmlModel.id, conditionIndex, shinersAmount);
            if (QuestConditionCompletedForMoney != null)
                QuestConditionCompletedForMoney(quest, conditionIndex, shinersAmount);
        }

        /// <summary>
        /// Parameterless events like this one only log the method name and invoke the event, so
        /// they cannot fail on their arguments.
        /// </summary>
        public void OnUserLogin()
        {
            LOG.Info("OnUserLogin");
            if (UserLogin != null)
                UserLogin();
        }

        /// <summary>
        /// Both the lake and the species are dereferenced for the log line, joined by a slash as
        /// "&lt;lake id&gt;/&lt;species id&gt;".
        /// </summary>
        public void OnFishAddedToLake(Catalog.Lake lake, Catalog.FishSpecies fish)
        {
            LOG.Info("OnFishAddedToLake: " + lake.XmlModel.id + "/" + fish.XmlModel.id);
            if (FishAddedToLake != null)
                FishAddedToLake(lake, fish);
        }

        public void OnHelpWasAsked ()
        {
            LOG.Info("OnHelpWasAsked");
            if (HelpWasAsked != null)
                HelpWasAsked();
        }

        public void OnBuildingWasBuilt (Catalog.Building building)
        {
            LOG.Info("OnBuildingWasBuilt: " + building.XmlModel.id);
            if (BuildingWasBuilt != null)
                BuildingWasBuilt(building);
        }

        /// <summary>
        /// InfoFormat fills {0} to {2} in order. Currency is formatted through its ToString, so an
        /// enum value prints its name.
        /// </summary>
        public void OnBuildingWasSold(Catalog.Building building, int amount, Currency currency)
        {
            LOG.InfoFormat("OnBuildingWasSold: {0}, amount: {1}, currency: {2}", building.XmlModel.id, amount, currency);
            if (BuildingWasSold != null)
                BuildingWasSold(building, amount, currency);
        }

        /// <summary>
        /// Logs item.BaseItemType.ID, so both the item and its BaseItemType must be non-null.
        /// </summary>
        public void OnInventoryWasBought (UPBaseItem item)
        {
            LOG.Info("OnInventoryWasBought: " + item.BaseItemType.ID);
            if (InventoryWasBought != null)
                InventoryWasBought(item);
        }

        public void OnFishSpeciesWasBought (Catalog.FishSpecies fishSpecies)
        {
            LOG.Info("OnFishSpeciesWasBought: " + fishSpecies.XmlModel.id);
            if (FishSpeciesWasBought != null)
                FishSpeciesWasBought(fishSpecies);
        }

        public void OnLakeWasBought (Catalog.Lake lake)
        {
            LOG.Info("OnLakeWasBought: " + lake.XmlModel.id);
            if (LakeWasBought != null)
                LakeWasBought(lake);
        }

        /// <summary>
        /// Only the species and the location are dereferenced for logging. Lure, baits, the
        /// fishFoods array, reel and rod are passed straight to subscribers, so their null handling
        /// is up to each listener.
        /// </summary>
        public void OnFishWasCaught (Catalog.FishSpecies fishSpecies, bool isFishTrophy, bool withRoe,
            float fishWeight, Catalog.FishingLocation location, Catalog.Lure lure, Catalog.Baits baits,
            Catalog.FishFood[] fishFoods, Catalog.ReelAndLine reelAndLine, Catalog.Rod rod)
        {
            LOG.Info("OnFishWasCaught: " + fishSpecies.XmlModel.id + "/" + location.XmlModel.id);
            if (FishWasCaught != null)
                FishWasCaught(fishSpecies, isFishTrophy, withRoe, fishWeight, location, lure, baits, fishFoods, reelAndLine, rod);
        }

        public void OnLootWasCaught (Catalog.FishingLocation location)
        {
            LOG.Info("OnLootWasCaught: " + location.XmlModel.id);
            if (LootWasCaught != null)
                LootWasCaught(location);
        }

        /// <summary>
        /// Nothing is dereferenced here, so a null plant or findings array reaches subscribers
        /// unchanged.
        /// </summary>
        public void OnPlantWasCleared (UPPlant plant, Catalog.BaseInventoryItem[] findings)
        {
            LOG.Info("OnPlantWasCleared");
            if (PlantWasCleared != null)
                PlantWasCleared(plant, findings);
        }

        public void OnBaitsWasCollectedFromBuilding ()
        {
            LOG.Info("OnBaitsWasCollectedFromBuilding");
            if (BaitsWasCollectedFromBuilding != null)
                BaitsWasCollectedFromBuilding();
        }

        /// <summary>
        /// Builds "&lt;building id&gt;/&lt;coins&gt;"; collecting 150 coins from a building logs
        /// "OnMoneyWasCollectedFromBuilding: &lt;id&gt;/150".
        /// </summary>
        public void OnMoneyWasCollectedFromBuilding (Catalog.Building building, int coins)
        {
            LOG.Info("OnMoneyWasCollectedFromBuilding: " + building.XmlModel.id + "/" + coins);
            if (MoneyWasCollectedFromBuilding != null)
                MoneyWasCollectedFromBuilding(building, coins);
        }

        public void OnFishSpeciesCollectionWasCompleted (Catalog.FishSpeciesCollection fishSpeciesCollection)
        {
            LOG.Info("OnFishSpeciesCollectionWasCompleted: " + fishSpeciesCollection.XmlModel.id);
            if (FishSpeciesCollectionWasCompleted != null)
                FishSpeciesCollectionWasCompleted(fishSpeciesCollection);
        }

        public void OnLootsCollectionWasCompleted (Catalog.LootsCollection lootsCollection)
        {
            LOG.Info("OnLootsCollectionWasCompleted: " + lootsCollection.XmlModel.id);
            if (LootsCollectionWasCompleted != null)
                LootsCollectionWasCompleted(lootsCollection);
        }

        /// <summary>
        /// The friend's UserId and the location id are both read, so neither argument may be null.
        /// </summary>
        public void OnFishingInFriendLake (UPUser friend, Catalog.FishingLocation location)
        {
            LOG.InfoFormat("OnFishingInFriendLake, friend.id: {0}, location: {1}", friend.UserId, location.XmlModel.id);
            if (FishingInFriendLake != null)
                FishingInFriendLake(friend, location);
        }

        /// <summary>
        /// The request is concatenated as an object, not dereferenced. A null request logs as an
        /// empty string and is still passed on to subscribers.
        /// </summary>
        public void OnFriendRequestWasSent(UPFriendRequest request)
        {
            LOG.Info("OnFriendRequestWasSent: " + request);
            if (FriendRequestWasSent != null)
                FriendRequestWasSent(request);
        }

        public void OnFriendRequestWasAccepted(int shinersBonus)
        {
            LOG.Info("OnFriendRequestWasAccepted: " + shinersBonus);
            if (FriendRequestWasAccepted != null)
                FriendRequestWasAccepted(shinersBonus);
        }

        /// <summary>
        /// Like the request above, the friend is concatenated rather than dereferenced, so a null
        /// friend does not throw here, unlike OnHelpFriendInBuildings and OnVisitFriend.
        /// </summary>
        public void OnFriendWasResponded(UPFriend friend, int shinersReward)
        {
            LOG.Info("OnFriendWasResponded: " + friend + "/" + shinersReward);
            if (FriendWasResponded != null)
                FriendWasResponded(friend, shinersReward);
        }

        public void OnItemWasFixed ()
        {
            LOG.Info("OnItemWasFixed");
            if (ItemWasFixed != null)
                ItemWasFixed();
        }

        public void OnFishWasEscaped ()
        {
            LOG.Info("OnFishWasEscaped");
            if (FishWasEscaped != null)
                FishWasEscaped();
        }

        public void OnInvitationWasReceived (Catalog.TournamentInvitation tournamentInvitation)
        {
            LOG.Info("OnInvitationWasReceived: " + tournamentInvitation.XmlModel.id);
            if (InvitationWasReceived != null)
                InvitationWasReceived(tournamentInvitation);
        }

        public void OnGiftWasSend ()
        {
            LOG.Info("OnGiftWasSend");
            if (GiftWasSend != null)
                GiftWasSend();
        }

        public void OnHaveNewFriend ()
        {
            LOG.Info("OnHaveNewFriend");
            if (HaveNewFriend != null)
                HaveNewFriend();
        }

        /// <summary>
        /// Reads friend.UserId, so the friend must be non-null.
        /// </summary>
        public void OnHelpFriendInBuildings (UPFriend friend)
        {
            LOG.Info("OnHelpFriendInBuildings: " + friend.UserId);
            if (HelpFriendInBuildings != null)
                HelpFriendInBuildings(friend);
        }

        public void OnHurryByAskingHelp ()
        {
            LOG.Info("OnHurryByAskingHelp");
            if (HurryByAskingHelp != null)
                HurryByAskingHelp();
        }

        /// <summary>
        /// The tournament is concatenated as an object, so null is tolerated in the log, unlike
        /// OnTournamentWasWon, which reads its XmlModel.
        /// </summary>
        public void OnTournamentWasJoined (Catalog.Tournament tournament)
        {
            LOG.Info("OnTournamentWasJoined: " + tournament);
            if (TournamentWasJoined != null)
                TournamentWasJoined(tournament);
        }

        /// <summary>
        /// Logs "&lt;tournament&gt;/&lt;place&gt;"; finishing third logs ".../3".
        /// </summary>
        public void OnTournamentWasEnded (Catalog.Tournament tournament, int place)
        {
            LOG.Info("OnTournamentWasEnded: " + tournament + "/" + place);
            if (TournamentWasEnded != null)
                TournamentWasEnded(tournament, place);
        }

        public void OnRemoveFishFromLake (Catalog.Lake lake, Catalog.FishSpecies fishSpecies)
        {
            LOG.Info("OnRemoveFishFromLake: " + lake.XmlModel.id + "/" + fishSpecies.XmlModel.id);
            if (RemoveFishFromLake != null)
                RemoveFishFromLake(lake, fishSpecies);
        }

        public void OnReputationWasRised (int reputation)
        {
            LOG.Info("OnReputationWasRised: " + reputation);
            if (ReputationWasRised != null)
                ReputationWasRised(reputation);
        }

        public void OnInventoryWasSold(UPBaseItem item, int price, Currency currency)
        {
            LOG.InfoFormat("OnInventoryWasSold: {0}, {1}, {2}", item.BaseItemType.ID, price, currency);
            if (InventoryWasSold != null)
                InventoryWasSold(item, price, currency);
        }

        /// <summary>
        /// The species is reached through fishStock.Species.XmlModel, so the stock, its Species and
        /// that species' XmlModel must all be non-null.
        /// </summary>
        public void OnLargeStockOfFishWereSold(UPLargeStockOfFishes fishStock, int price, Currency currency)
        {
            LOG.InfoFormat("OnLargeStockOfFishWereSold: {0}, price: {1}, currency: {2}", fishStock.Species.XmlModel.id, price, currency);
            if (LargeStockOfFishWereSold != null)
                LargeStockOfFishWereSold(fishStock, price, currency);
        }

        /// <summary>
        /// Same chain as the large-stock sale, but taken from a single UPFish.
        /// </summary>
        public void OnFishWereSold(UPFish fish, int price, Currency currency)
        {
            LOG.InfoFormat("OnFishWereSold: {0}, price: {1}, currency: {2}", fish.Species.XmlModel.id, price, currency);
            if (FishWereSold != null)
                FishWereSold(fish, price, currency);
        }

        /// <summary>
        /// The client type is dereferenced for its id, while the reward is only concatenated, so
        /// only the client must be non-null.
        /// </summary>
        public void OnClientWasServed(Catalog.ClientType client, Catalog.Reward reward)
        {
            LOG.Info("OnClientWasServed: " + client.XmlModel.id + "/" + reward);
            if (ClientWasServed != null)
                ClientWasServed(client, reward);
        }

        public void OnUserWasTravelledToFishingLocation(Catalog.FishingLocation location)
        {
            LOG.Info("OnUserWasTravelledToFishingLocation: " + location.XmlModel.id);
            if (UserWasTravelledToFishingLocation != null)
                UserWasTravelledToFishingLocation(location);
        }

        public void OnBuildingWasUpgraded (Catalog.Building building)
        {
            LOG.Info("OnBuildingWasUpgraded: " + building.XmlModel.id);
            if (BuildingWasUpgraded != null)
                BuildingWasUpgraded(building);
        }

        public void OnFishFoodWasUsed (Catalog.FishFood fishFood)
        {
            LOG.Info("OnFishFoodWasUsed: " + fishFood.XmlModel.id);
            if (FishFoodWasUsed != null)
                FishFoodWasUsed(fishFood);
        }

        public void OnVisitFriend (UPFriend friend)
        {
            LOG.Info("OnVisitFriend: " + friend.UserId);
            if (VisitFriend != null)
                VisitFriend(friend);
        }

        public void OnEnergyWasRestored ()
        {
            LOG.Info("OnEnergyWasRestored");
            if (EnergyWasRestored != null)
                EnergyWasRestored();
        }

        /// <summary>
        /// Reads tournament.XmlModel.id, so a null tournament throws before subscribers are
        /// notified.
        /// </summary>
        public void OnTournamentWasWon (Catalog.Tournament tournament)
        {
            LOG.Info("OnTournamentWasWon: " + tournament.XmlModel.id);
            if (TournamentWasWon != null)
                TournamentWasWon(tournament);
        }

        /// <summary>
        /// Only the method name is logged, so the profile can be null here without failing.
        /// </summary>
        public void OnUserProfileWasUpdated (UPProfile userProfile)
        {
            LOG.Info("OnUserProfileWasUpdated");
            if (UserProfileWasUpdated != null)
                UserProfileWasUpdated(userProfile);
        }

        public void OnWorldMapOpened ()
        {
            LOG.Info("OnWorldMapOpened");
            if (WorldMapOpened != null)
                WorldMapOpened();
        }

        public void OnCountryMapOpened ()
        {
            LOG.Info("OnCountryMapOpened");
            if (CountryMapOpened != null)
                CountryMapOpened();
        }

        public void OnSiteViewOpened ()
        {
            LOG.Info("OnSiteViewOpened");
            if (SiteViewOpened != null)
                SiteViewOpened();
        }

        /// <summary>
        /// Parameterless, like the map and view events above, so it only logs and notifies.
        /// </summary>
        public void OnNewGameDayBecame ()
        {
            LOG.Info("OnNewGameDayBecame");
            if (NewGameDayBecame != null)
                NewGameDayBecame();
        }

        public void OnLevelWasUp ()
        {
            LOG.Info("OnLevelWasUp");
            if (LevelWasUp != null)
                LevelWasUp();
        }

        /// <summary>
        /// Nothing about the stock is logged, so it is passed to subscribers unchecked.
        /// </summary>
        public void OnReceviedLargeStockOfFishes(UPLargeStockOfFishes fishStock)
        {
            LOG.Info("OnReceviedLargeStockOfFishes");
            if (ReceviedLargeStockOfFishes != null)
                ReceviedLargeStockOfFishes(fishStock);
        }

        public void OnRecordCompetitionResultReceived(UPUser friend, int place)
        {
            LOG.InfoFormat("OnRecordCompetitionResultReceived: {0}, place: {1}", friend.UserId, place);
            if (RecordCompetitionResultReceived != null)
                RecordCompetitionResultReceived(friend, place);
        }

        /// <summary>
        /// The ternary logs the text "null" for a missing friend. The null friend is still
        /// forwarded, so subscribers of FriendRecordCompetitionResultReceived must accept it.
        /// </summary>
        public void OnFriendRecordCompetitionResultReceived(UPFriend friend, int place)
        {
            LOG.InfoFormat("OnFriendRecordCompetitionResultReceived, friend id: {0}, place: {1}", friend != null ? friend.UserId : "null", place);
            if (FriendRecordCompetitionResultReceived != null)
                FriendRecordCompetitionResultReceived(friend, place);
        }

        /// <summary>
        /// The log shows the product's XmlModel.Money and XmlModel.Coins followed by the label. The
        /// product must therefore be non-null, while a null label just formats as empty.
        /// </summary>
        public void OnProductWasPurchased(Catalog.Reward product, String productLabel)
        {
            LOG.InfoFormat("OnProductWasPurchased: {0}, {1}, {2}", product.XmlModel.Money, product.XmlModel.Coins, productLabel); 
            if (ProductWasPurchased != null)
                ProductWasPurchased(product, productLabel);
        }

        public void OnAdVideoWasViewed(int shiners)
        {
            LOG.InfoFormat("OnAdVideoWasViewed: {0}", shiners);
            if (AdVideoWasViewed != null)
                AdVideoWasViewed(shiners);
        }

        public void OnPromoDetailsWasClicked(String promoName)
        {
            LOG.InfoFormat("OnPromoDetailsWasClicked: {0}", promoName);
            if (PromoDetailsWasClicked != null)
                PromoDetailsWasClicked(promoName);
        }

        /// <summary>
        /// The flag is forwarded as given, so subscribers tell a pause from a resume by its value.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            LOG.InfoFormat("OnApplicationPause: {0}", pause);
            if (ApplicationPause != null)
                ApplicationPause(pause);
        }

        /// <summary>
        /// Values are joined by slashes; (1920, 1080, true) logs "OnFullScreenModeChanged
        /// 1920/1080/True", because a bool formats as "True" or "False".
        /// </summary>
        public void OnFullScreenModeChanged(int w, int h, bool isFullScreen)
        {
            LOG.InfoFormat("OnFullScreenModeChanged {0}/{1}/{2}", w, h, isFullScreen);
            if (FullScreenModeChanged != null)
                FullScreenModeChanged(w, h, isFullScreen);
        }

        /// <summary>
        /// Logs "amount/priceAmount/priceCurrency"; 500 coins bought for 10 of some currency logs
        /// "500/10/&lt;currency&gt;". The reputation and experience purchase methods below use the
        /// same format.
        /// </summary>
        public void OnCoinsWasBought(int amount, int priceAmount, Currency priceCurrency)
        {
            LOG.InfoFormat("OnCoinsWasBought {0}/{1}/{2}", amount, priceAmount, priceCurrency);
            if (CoinsWasBought != null)
                CoinsWasBought(amount, priceAmount, priceCurrency);
        }

        public void OnReputationWasBought(int amount, int priceAmount, Currency priceCurrency)
        {
            LOG.InfoFormat("OnReputationWasBought {0}/{1}/{2}", amount, priceAmount, priceCurrency);
            if (ReputationWasBought != null)
                ReputationWasBought(amount, priceAmount, priceCurrency);
        }

        public void OnExperienceWasBought(int amount, int priceAmount, Currency priceCurrency)
        {
            LOG.InfoFormat("OnExperienceWasBought {0}/{1}/{2}", amount, priceAmount, priceCurrency);
            if (ExperienceWasBought != null)
                ExperienceWasBought(amount, priceAmount, priceCurrency);
        }

        /// <summary>
        /// The tournament is identified here only by its name string. Nothing is dereferenced, so a
        /// null name formats as empty and is still forwarded.
        /// </summary>
        public void OnGlobalTournamentJoin(String name, int priceAmount, Currency priceCurrency)
        {
            LOG.InfoFormat("OnGlobalTournamentJoin {0}/{1}/{2}", name, priceAmount, priceCurrency);
            if (GlobalTournamentJoin != null)
                GlobalTournamentJoin(name, priceAmount, priceCurrency);
        }
    }
}
// ncrunch: no coverage start
