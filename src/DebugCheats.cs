/*
 * A developer-only overlay that lets a tester edit the signed-in user's game state from inside the
 * running game. F1 or the on-screen toggle opens a scrolling panel of buttons. Most actions fetch
 * the profile from the UserProfileManager singleton, change fields in place, and then call
 * UpdateProfile. OnGUI draws the panel and also runs whichever action was clicked during that GUI
 * event. A second mode swaps the panel for a text area that takes a pasted JSON profile. That
 * profile is uploaded through UserSessionManager, and its success callback chains into logout and
 * the login scene.
 */
using UnityEngine;
using iGUI;
using System.Collections.Generic;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using ZennoNix;
using IxleNor;
using IxleNor.Common;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Debug = IxleNor.Debug;

public class DebugCheats : MonoBehaviour {
	
	/// <summary>
	/// One logger is shared by all instances, and every action reports to it what it changed.
	/// </summary>
	static private log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(DebugCheats));

	/// <summary>
	/// Top-left corner of the Show/Hide toggle in screen pixels; OnGUI fixes its size at 90 by 20.
	/// </summary>
	public Vector2 buttonPosition = new Vector2(1, 38);
	/// <summary>
	/// Panel area used by both the cheat list and the load-profile window; Start clips it to the
	/// screen when the two overlap.
	/// </summary>
	public Rect windowRect = new Rect(10, 10, 200, 600);

	/// <summary>
	/// When false, Start disables the component in non-debug builds, so neither Update nor OnGUI
	/// runs.
	/// </summary>
	public bool enabledInRelease = false;

	/// <summary>
	/// Whether the panel is drawn; Update flips it on F1 and OnGUI flips it through the toggle
	/// button.
	/// </summary>
	private bool m_showDebugButtons = false;
	/// <summary>
	/// While set, every OnGUI call forces iGUIRoot to refresh and shows a green marker in the
	/// middle of the screen.
	/// </summary>
	private bool m_updateGUIRoot = false;
	private bool m_showMouseOverElement = false;
	/// <summary>
	/// Selected cell of the culture grid; -1 means the active culture is not one of the grid's
	/// entries, so no cell is highlighted.
	/// </summary>
	private int m_selectedDebugCulture;

	/// <summary>
	/// Editable text of the time field; ChangeTime parses it, and it is refilled with MainTimer.Now
	/// when the toggle opens the panel.
	/// </summary>
	private string m_newTime = string.Empty;

	/// <summary>
	/// Shared by the panel's scroll view and the load-profile window's scroll view, so switching
	/// modes keeps the offset.
	/// </summary>
	private Vector2 m_scrollPos = Vector2.zero;

	/// <summary>
	/// While true, OnGUI draws only the load-profile window and skips the toggle and the panel.
	/// </summary>
	private bool m_showLoadProfileWindow = false;

	/// <summary>
	/// JSON text shown in the load window, first filled from the clipboard by BeginLoadProfile.
	/// </summary>
	private string m_profileText = string.Empty;

	// Use this for initialization
	void Start () {
		
		// Debug is aliased to IxleNor.Debug by the using directive, so the debug-build check comes
		// from that class and not from UnityEngine.Debug.
		if (!Debug.isDebugBuild && !this.enabledInRelease) {
			this.enabled = false;
			return;
		}

		// Adjust window to fit the screen
		Rect? intersection = MathHelper.IntersectRects(this.windowRect,new Rect(0,0,Screen.width,Screen.height));
		// IntersectRects returns a nullable Rect; on null the configured rect is kept unchanged.
		if(intersection != null){
			this.windowRect = (Rect)intersection;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Opening the panel with F1 does not refill the time field: OnGUI only detects a change
		// made by its own toggle within the same call.
		if(Input.GetKeyDown(KeyCode.F1)){ 
			m_showDebugButtons = !m_showDebugButtons;
		}
	}
	
	/// <summary>
	/// Unity calls this several times per frame, once for each GUI event such as layout and
	/// repaint, so the refresh and the button checks below run once per event.
	/// </summary>
	void OnGUI(){

		if(m_updateGUIRoot){
			GUIHelper.BeginWithColor(UnityEngine.Color.green);
			GUI.Label(new Rect(Screen.width/2, Screen.height/2, 100, 20), "(iGUIRoot updates)");
			GUIHelper.EndWithColor();
			iGUI.iGUIRoot.instance.refresh();
		}

		// Unity's object-to-bool conversion skips the label when nothing is under the pointer or
		// the element has been destroyed.
		if(m_showMouseOverElement && iGUIRoot.mouseOverElement){
			GUI.Label(new Rect(Screen.width/2, Screen.height/2+20, 100, 20), iGUIRoot.mouseOverElement.name);
		}

		// Returning here hides the cheat panel until Cancel clears the flag, or until a successful
		// load leads to the login scene.
		if(m_showLoadProfileWindow){
			DrawLoadProfileWindow();
			return;
		}

		// Remembering the old value lets the code catch the one event in which the toggle opened
		// the panel, so the time field is seeded only then.
		bool oldShowDebugButtons = m_showDebugButtons;
		// Passing the button style makes the toggle look like a push button whose label follows
		// its state.
		m_showDebugButtons = GUI.Toggle(new Rect(buttonPosition.x,buttonPosition.y, 90, 20), m_showDebugButtons, m_showDebugButtons ? "Hide Cheats" : "Show Cheats", GUI.skin.button);

		if(oldShowDebugButtons != m_showDebugButtons && m_showDebugButtons){
			m_newTime = MainTimer.Now.ToString();
		}

		if(m_showDebugButtons){
			
			// The box only paints a background; BeginArea uses the same rect so the layout
			// controls sit on top of it. The Begin calls for area, scroll view and vertical group
			// must be closed in reverse order at the end of this block.
			GUI.Box(windowRect,string.Empty);
			GUILayout.BeginArea(windowRect);
			
			m_scrollPos = GUILayout.BeginScrollView(m_scrollPos);
			
			GUILayout.BeginVertical();

			if(GUILayout.Button("Toggle GUIRoot Update")){
				m_updateGUIRoot = !m_updateGUIRoot;
			}
			if(GUILayout.Button("Toggle Show MouseOver")){
				m_showMouseOverElement = !m_showMouseOverElement;
			}

			if(GUILayout.Button("Reset profile")){
				ResetProfile();
			}

			if(GUILayout.Button("Break all items")){
				BreakAllItems();
			}

			if(GUILayout.Button("Lose all coins and money")){
				LoseAllCoinsAndMoney();
			}

			if(GUILayout.Button("Get coins and money")){
				GetCoinsAndMoney();
			}

			if(GUILayout.Button("Set level to 1")){
				SetToLevelOne();
			}
			
			if(GUILayout.Button("Set level to 5")){
				SetToLevelFive();
			}
			
			if(GUILayout.Button("Set level to 15")){
				SetToLevelFifteen();
			}

			if(GUILayout.Button("Set level to 25")){
				SetToLevelTwentyFive();
			}

			if(GUILayout.Button("Set level to 40")){
				SetToLevelForty();
			}

			if(GUILayout.Button("Reset Quests")){
				ResetQuests();
			}

			if(GUILayout.Button("Reset Tournaments")){
				ResetTournaments();
			}

			if(GUILayout.Button("Get next level")){
				GetNextLevel();
			}

			if(GUILayout.Button("Get random fish")){
				GetRandomFish();
			}

			if(GUILayout.Button("Get random fish stock")){
				GetRandomFishStock();
			}

			if(GUILayout.Button("Get random loot")){
				GetRandomLoot();
			}

			if(GUILayout.Button("Get tournament invitation")){
				GetTournamentInvitation();
			}

			// Each resource row is a horizontal group in which FlexibleSpace pushes the buttons to
			// the right edge.
			GUILayout.BeginHorizontal();
			GUILayout.Label("Stamina");
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("+1")){
				ChangeStamina(1);
			}
			if(GUILayout.Button("-1")){
				ChangeStamina(-1);
			}
			if(GUILayout.Button("in 5 sec")){
				MakeStaminaTimerNearIncrease();
			}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Energy");
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("+1")){
				ChangeEnergy(1);
			}
			if(GUILayout.Button("-1")){
				ChangeEnergy(-1);
			}
			if(GUILayout.Button("in 5 sec")){
				MakeEnergyTimerNearIncrease();
			}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Clients");
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("in 5 sec")){
				MakeClientTimerNearIncrease();
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label("Buildings");
			if(GUILayout.Button("in 5 sec")){
				MakeAllBuildingsReadyIn5Sec();
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label("Lakes");
			if(GUILayout.Button("breed all in 5 sec")){
				MakeAllBreedingReadyIn5Sec();
			}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Friends (Dummies)");
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("+1")){
				AddFriend();
			}
			if(GUILayout.Button("-1")){
				RemoveFriend();
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label("Records");
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("Improve existing record")){
				ImproveExistingRecord();
			}
			GUILayout.EndHorizontal();
			
			if(GUILayout.Button("Load profile")){
				BeginLoadProfile();
			}
			
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("Change time")){
				ChangeTime(m_newTime);
			}
			m_newTime = GUILayout.TextField(m_newTime);
			GUILayout.EndHorizontal();

			// Culture

			GUILayout.BeginHorizontal();
			GUILayout.Label("Culture");
			// Entry 0, "off", means no debug culture is set; the remaining entries are culture
			// names passed straight to CultureFormatTest.
			string[] buttons = new string[]{"off", "en-US", "ru-RU", "pt-PT"};
			string currentCulture = CultureFormatTest.GetDebugCulture();
			// The selection is rebuilt from CultureFormatTest on every event, so the grid follows
			// changes made elsewhere. For example, "ru-RU" selects index 2, while an unlisted
			// culture gives -1 and is printed as a label.
			if(currentCulture == "off"){
				m_selectedDebugCulture = 0;
			}else{
				int selectedIndex = Array.IndexOf(buttons,currentCulture);
				if(selectedIndex != -1){
					m_selectedDebugCulture = selectedIndex;
				}else{
					m_selectedDebugCulture = -1;
					GUILayout.Label(currentCulture);
				}
			}
			int oldSelectedDebugCulture = m_selectedDebugCulture;
			// SelectionGrid returns the clicked index, so the culture is only set again when it
			// differs from the index derived above.
			m_selectedDebugCulture = GUILayout.SelectionGrid(m_selectedDebugCulture, buttons, buttons.Length);
			if(m_selectedDebugCulture != oldSelectedDebugCulture){
				if(m_selectedDebugCulture == 0){
					CultureFormatTest.SetDebugCulture("off");
				}else{
					CultureFormatTest.SetDebugCulture(buttons[m_selectedDebugCulture]);
				}
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button("Fullscreen")){
				Screen.SetResolution(1024, 768, false);
			}
			if(GUILayout.Button("Partialscreen")){
				Screen.SetResolution(1920, 1080, true);
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			if(GUILayout.Button("Log out")){
				Logout();
			}
			GUILayout.EndHorizontal();

			GUILayout.EndVertical();

			GUILayout.EndScrollView();
			
			GUILayout.EndArea();
		}
	}

	private void ResetProfile(){
		UPUser userProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile();
		// Replaces the profile with a fresh one under the same user id, then names it "Guest"
		// before saving. The device's backup goes first, or SetProfile would restore it.
		ProfileBackuper.GetSharedInstance().RemoveBackup(userProfile.UserId);
		GameObjectGameSingleton<UserProfileManager>.GetInstance().SetProfile(new UPUser(userProfile.UserId));
		GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Name = "Guest";
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void BreakAllItems(){
		// BeginUpdate and EndUpdate bracket the whole loop, so UpdateProfile is not called per
		// item. Only items that implement IUPBrokenableItem and are not already broken are passed
		// to BreakItem.
		GameObjectGameSingleton<UserProfileManager>.GetInstance().BeginUpdate();
		foreach(var item in GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Items.Objects){
			if(item is IUPBrokenableItem && !((item as IUPBrokenableItem).Broken)){
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.BreakItem(item);
				LOG.Debug("Have broke " + item);
			}
		}
		GameObjectGameSingleton<UserProfileManager>.GetInstance().EndUpdate();
	}

	private void LoseAllCoinsAndMoney() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Coins and Money are separate balances, and both are zeroed.
		iUPProfile.Coins = 0;
		iUPProfile.Money  = 0;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void GetCoinsAndMoney() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Adds 1,000,000 coins and 5,000 money, and repeated clicks keep adding.
		iUPProfile.Coins += 1000000;
		iUPProfile.Money  += 5000;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void SetToLevelOne() {
		var iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Only this level setter also zeroes Experience; the level 5, 15, 25 and 40 setters leave
		// experience as it was.
		iUPProfile.Level = 1;
		iUPProfile.Experience = 0;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}
	
	private void SetToLevelFive() {
		var iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Level = 5;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void SetToLevelFifteen() {
		var iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Level = 15;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();

	}

	private void SetToLevelTwentyFive() {
		var iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Level = 25;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void SetToLevelForty() {
		var iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Level = 40;
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void ResetQuests() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Clears both the completed-quest list and the active-quest list.
		iUPProfile.QuestsCompleted.Clear();
		iUPProfile.Quests.Clear();
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void ResetTournaments() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Tournaments.Clear();
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void ResetFishRecords() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Empties every records table of the current user before saving.
		iUPProfile.MyRecordsTables.Clear();
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void GetNextLevel() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		iUPProfile.Level += 1;
		// The level-up event fires after the increment and before UpdateProfile, so listeners read
		// the raised level on the in-memory profile.
		GameEventsManager.SharedInstance.OnLevelWasUp();
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
	}

	private void GetRandomFish() {
		var randomFish = CatalogManager.Shared.FishSpeciesManager.GetAllFishSpecies().RandomOrDefault();
		var userFish = new UPFish(randomFish);
		// The float Random.Range includes both ends, so the weight lies within the species' own
		// min and max. Roe is then set with a 50% chance.
		userFish.Weight = UnityEngine.Random.Range(userFish.Species.XmlModel.WeightDistribution.MinWeight,userFish.Species.XmlModel.WeightDistribution.MaxWeight);
		userFish.Roe = UnityEngine.Random.value < 0.5f;
		// This goes through the manager's AddFishToInventory instead of editing the profile and
		// calling UpdateProfile.
		GameObjectGameSingleton<UserProfileManager>.GetInstance().AddFishToInventory(userFish);
		LOG.Debug("Have added fish: " + userFish);
	}

	private void GetRandomFishStock() {
		var randomFish = CatalogManager.Shared.FishSpeciesManager.GetAllFishSpecies().RandomOrDefault();
		var userFishStock = new UPLargeStockOfFishes(randomFish);
		// The integer Random.Range excludes its maximum, so the stock count is 1 to 19.
		userFishStock.Count = UnityEngine.Random.Range(1, 20);
		GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.AddItem(userFishStock);
		LOG.Debug("Have added fish stock: " + userFishStock);
	}

	private void GetRandomLoot() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		Loot randomLoot = CatalogManager.Shared.LootsManager.GetAllLoots().RandomOrDefault();
		var userLoot = new UPLoot(randomLoot);
		userLoot.Count = 1;
		// Loot is kept as one stack per LootItem, compared with ==. A match gets its Amount raised
		// by the new count of 1, for example 3 to 4, and otherwise a new entry is added.
		UPLoot tmpUPLoot = iUPProfile.Loots.Objects.FirstOrDefault(x => x.LootItem == userLoot.LootItem);
		if(tmpUPLoot == null) {
			iUPProfile.Loots.AddObject(userLoot);
		} else {
			var item = tmpUPLoot as IUPCountableItem;
			item.Amount += userLoot.Count;
		}
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		LOG.Debug("Have added loot: " + userLoot);
	}

	private void GetTournamentInvitation() {
		UPProfile iUPProfile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		TournamentInvitation iUPTournamentInvitation = CatalogManager.Shared.InventoryManager.GetAllTournamentInvitations().RandomOrDefault();
		var upinvite = new UPTournamentInvitation(iUPTournamentInvitation);
		// Invitations are matched by BaseItemType. A match grows by the new invitation's Amount,
		// and otherwise the new invitation goes into Items.
		UPTournamentInvitation uPExistsTournamentInvitation = iUPProfile.TournamentInvitationItems.FirstOrDefault(x => x.BaseItemType == upinvite.BaseItemType);
		if(uPExistsTournamentInvitation == null) {
			iUPProfile.Items.AddObject(upinvite);
		} else {
			IUPCountableItem iUPInventoryItem = uPExistsTournamentInvitation;
			iUPInventoryItem.Amount += upinvite.Amount;
		}
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		LOG.Debug("Have added invite: " + upinvite);
	}

	private void ChangeStamina(int amount){
		GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeStamina(amount);
		LOG.Debug("Have changed stamina: " + GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetCurrentStamina());
	}

	private void MakeStaminaTimerNearIncrease(){
		var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Moves LastTime back by the remaining seconds minus 5. For example, with 300 seconds
		// remaining LastTime moves 295 seconds earlier, which leaves 5 seconds if the countdown
		// runs from LastTime.
		profile.Stamina.LastTime = profile.Stamina.LastTime.AddSeconds((-GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetSecondsTillStaminaIncrease()) + 5);
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		LOG.Debug("Have modified stamina timer");
	}

	private void ChangeEnergy(int amount){
		GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeEnergy(amount);
		LOG.Debug("Have changed energy: " + GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetCurrentEnergy());
	}
	
	private void MakeEnergyTimerNearIncrease(){
		var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// Same shift as the stamina timer, applied to the energy LastTime with the energy
		// countdown.
		profile.Energy.LastTime = profile.Energy.LastTime.AddSeconds((-GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetSecondsTillEnergyIncrease()) + 5);
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		LOG.Debug("Have modified energy timer");
	}

	private void MakeClientTimerNearIncrease() {
		var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		// The catalog constant is parsed as a TimeSpan, such as "01:00:00" for one hour, and a
		// malformed value makes TimeSpan.Parse throw. LastClient becomes now minus that interval
		// plus 5 seconds.
		var appearInterval = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.clients_update_period"));
		profile.LastClient = MainTimer.Now.Add(-appearInterval).AddSeconds(5);
		GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		LOG.Debug("Have modified clients timer");
	}
	
	private void MakeAllBuildingsReadyIn5Sec(){
		var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		
		// Collects the Field map and every lake so that buildings on all of them are adjusted.
		List<UPBaseMap> allMaps = new List<UPBaseMap> { profile.Field };
		ContainerHelper.AddRange<UPBaseMap>(allMaps, profile.Lakes.Objects);
		var allBuildings = allMaps.SelectMany(upBaseMap => upBaseMap.Buildings.Objects).ToArray();
		
		foreach(var building in allBuildings){
			if(building.BaitGenerationProperty != null) {
				var abilitity = building.Type.Abilities.FirstOrDefault(x => x is BaitGeneration) as BaitGeneration;
				// CollectionPeriod is used in minutes. With a period of 60, LastTime becomes now
				// minus 60 minutes plus 5 seconds.
				building.BaitGenerationProperty.LastTime = MainTimer.Now.AddMinutes(-abilitity.CollectionPeriod).AddSeconds(5);
			}
			if(building.CoinsIncomeProperty != null) {
				var abilitity = building.Type.Abilities.FirstOrDefault(x => x is CoinsIncome) as CoinsIncome;
				building.CoinsIncomeProperty.LastTime = MainTimer.Now.AddMinutes(-abilitity.CollectionPeriod).AddSeconds(5);
			}
			if(building.RecordsProperty != null){
				// Records use a fixed period of 24*60 = 1440 minutes, which is one day.
				building.RecordsProperty.LastTime = MainTimer.Now.AddMinutes(-24*60).AddSeconds(5);
			}
		}
	}
	
	private void MakeAllBreedingReadyIn5Sec(){
		var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		
		var allLakes = profile.Lakes.Objects;
		var allFishPopulation = allLakes.SelectMany(lake => lake.FishPopulation.Objects).ToArray();

		foreach(var pop in allFishPopulation){
			// Only populations in the Breeding or Removing state are shifted; all other states are
			// left alone. The .Value calls need the lookup to return a duration, and a null result
			// throws.
			switch(pop.State){
				case UPFishPopulation.FP_STATE.Breeding:
					var time = GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.GetTimeToBreed(pop).Value;
					pop.GrowthTime = MainTimer.Now.Add(-time).AddSeconds(5);
				break;
				case UPFishPopulation.FP_STATE.Removing:
					var timeRemove = GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.GetTimeToRemove(pop).Value;
					pop.GrowthTime = MainTimer.Now.Add(-timeRemove).AddSeconds(5);
					break;
			}

		}
	}

	private void BeginLoadProfile(){
		
		m_showLoadProfileWindow = true;
		m_profileText = string.Empty;
		// Get clipboard text
		var tb = new TextEditor();
		// TextEditor.Paste reads the system clipboard into its content. If nothing is pasted, the
		// window opens with empty text.
		if (tb.Paste()){ m_profileText = tb.content.text; }
	}

	/// <summary>
	/// Uses the same area and scroll position as the panel. Load leaves the window open, so only
	/// Cancel or the scene change after a successful upload closes it.
	/// </summary>
	private void DrawLoadProfileWindow(){
		
		GUILayout.BeginArea(windowRect);
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Load")){
			PerformLoadProfile(m_profileText);
		}
		if(GUILayout.Button("Cancel")){
			m_profileText = string.Empty;
			m_showLoadProfileWindow = false;
		}
		GUILayout.EndHorizontal();
		
		m_scrollPos = GUILayout.BeginScrollView(m_scrollPos);
		m_profileText = GUILayout.TextArea(m_profileText);
		GUILayout.EndScrollView();
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
	}

	private void PerformLoadProfile(string profileString){
		
		// Remove spaces
		if(profileString.Contains(" ")){
			var charsBefore = profileString.Length;
			profileString = profileString.Replace(" ", string.Empty);
			var charsAfter = profileString.Length;
			LOG.WarnFormat("Profile contains spaces. Have removed {0} space characters from profile",charsBefore-charsAfter);
		}

		JObject jsonObject = null;
		JObject profileJSON = null;
		// Invalid JSON or a failure in reading the "account" value logs the exception and stops
		// without changing anything.
		try {
			jsonObject = JObject.Parse(profileString);

			// When this yields an object for the "account" key, the text is treated as a full user
			// record; otherwise it is treated as a bare profile.
			profileJSON = (JObject)JsonCSharpClassGenerator.JsonClassHelper.ReadObject(JsonCSharpClassGenerator.JsonClassHelper.GetJToken<JObject>(jsonObject, "account"));
		}catch(Exception ex){
			LOG.Error("Failed to load profile: " + ex);
			return;
		}

		UPUser newUPUserData = null;
		if(profileJSON != null) {
			// Update user and profile
			
			LOG.Warn("Account specified. Updating profile for current user.");
			newUPUserData = ProfileDeserializer.GetInstance().DeserializeUserFromObject(profileJSON);
			
		}else{
			// Update profile only
			LOG.Warn("Only profile specified. Updating profile for current user");
			
			UPProfile loadedProfile = ProfileDeserializer.GetInstance().DeserializeProfileFromJSON(profileString);
			if(loadedProfile != null){
				// In the profile-only path the loaded profile is wrapped in a new user that keeps
				// the current user id.
				newUPUserData = new UPUser(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId);
				newUPUserData.UpdateProfile(loadedProfile);
			}

		}

		if(newUPUserData != null){
			// Logs the serialized result before upload so the exact data being sent can be
			// checked.
			LOG.Debug(ProfileDeserializer.GetInstance().Serialize2JSON(newUPUserData));
			// Only the success callback is supplied, and a failed upload has no handler here.
			GameObjectGameSingleton<UserSessionManager>.GetInstance().UpdateProfile(
				newUPUserData,
				null,
				this.OnUpdateSuccess,
				null
				);
		}else{
			LOG.Error("Can not load profile from specified string");
		}

	}

	/// <summary>
	/// Once the server accepts the new data, the game logs out, and OnLogout then loads the login
	/// scene.
	/// </summary>
	private void OnUpdateSuccess(USUpdateProfileResult result){
		Logout();
	}

	private void Logout() {
		// Both the Log out button and a successful profile load end here; the scene change waits
		// for the logout callback.
		GameObjectGameSingleton<UserSessionManager>.GetInstance().Logout(this.OnLogout);
	}
	
	private void OnLogout(USLogoutResult result) {
		SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
	}

	private void AddFriend(){
		
		var currentUser = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile();
		
		LOG.Debug("Adding friend...");
		
		// Requests one random profile, and the result arrives later in one of the two delegates.
		// The 0 and 100 arguments are passed as they stand.
		GameObjectGameSingleton<UserSessionManager>.GetInstance().GetRandomUserProfiles(1,0,100,
		                                                                                delegate(USGetProfilesResult result) {
			
			UPUser upUser;
			
			// With no profiles returned, an empty user is created. Either way its id and name are
			// overwritten with "Dummy_" plus a number from 0 to 9999, for example "Dummy_42", so
			// two dummies can get the same name.
			if (result.Profiles.Length == 0) {
				LOG.Debug("No friend profiles found. Creating empty");
				upUser = new UPUser(string.Empty);
			} else {
				upUser = result.Profiles[0];
			}

			string dummyName = "Dummy_" + UnityEngine.Random.Range(0,10000);

			upUser.UserId = dummyName;
			upUser.Profile.Name = dummyName;

			var friend = new UPFriend(upUser, true);
			
			// The friend is added to the in-memory list, and then the update event and the
			// friends-list refresh make the UI show it.
			currentUser.Profile.Friends.AddObject(friend);
			
			GameEventsManager.SharedInstance.OnUserProfileWasUpdated(currentUser.Profile);
			GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().DebugUpdateFriendsList();
			
			LOG.Debug("Friend added");
		},
		                                                                                delegate(USGetProfilesError error) {
			LOG.Error("Error adding dummy friend: " + error.Code + "/" + error.ErrorDescription);
		});
		
	}

	private void RemoveFriend(){
		
		UPUser currentUser = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile();
		
		var allFriends = currentUser.Profile.Friends.Objects;
		// Removes the first friend whose name contains "Dummy". This matches AddFriend's naming,
		// but it also matches any other friend with that text in their name.
		var dummyFriend = allFriends.FirstOrDefault(f => f.Name.Contains("Dummy"));
		if(dummyFriend != null){
			currentUser.Profile.Friends.RemoveObject(dummyFriend);
			GameEventsManager.SharedInstance.OnUserProfileWasUpdated(currentUser.Profile);
			GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().DebugUpdateFriendsList();
			LOG.Debug("Friend removed");
		}else{
			LOG.Warn("Do not have dummy friends. Can not remove any.");
		}

	}

	private void ChangeTime(string newTimeString){
		LOG.Warn("Emulating different server time");
		LOG.Debug("MainTimer.Now: " + MainTimer.Now);
		LOG.Debug("newTimeString: " + newTimeString);
		// Convert.ToDateTime parses using the current culture and throws on text it cannot read.
		// The field is seeded with MainTimer.Now.ToString(), so the default text parses back.
		var newTime = Convert.ToDateTime(newTimeString);
		LOG.Debug("newTime: " + newTimeString);
		// After the timer is reinitialized, the management scene is reloaded so it is rebuilt
		// against the new time.
		MainTimer.InitTimer(newTime);
		LOG.Debug("MainTimer.Now: " + MainTimer.Now);
		SceneLoader.LoadManagementScene(SceneLoader.ManagementParams);
	}

	private void ImproveExistingRecord(){
		var userProfileManager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
		var record = userProfileManager.Records.GetAllMyRecords().RandomOrDefault();
		if(record != null){
			LOG.DebugFormat("record before improve: {0}",record);
			// Raises the result by 10%, for example 2.0 to 2.2, and stamps it with the current
			// MainTimer time before saving.
			record.Result = record.Result * 1.1f;
			record.TimeStamp = MainTimer.Now;
			LOG.DebugFormat("record after improve: {0}",record);
			userProfileManager.UpdateProfile();
		}
	}

	/// <summary>
	/// Builds an indented text dump of an iGUI element tree. Each element is printed on its own
	/// line with its name, type, enabled flag, world position and absolute rect, and each child
	/// level is indented by one more tab.
	/// </summary>
	private string TraceElement(iGUIElement element, string prefix){
		var result = string.Format("\n{0}{1} : {2} {3} {4} {5}",
		                  prefix,
		                  element.name,
		                  element.GetType(),
		                  element.enabled,
		                  element.transform.position,
		                  element.getAbsoluteRect());
		var childPrefix = prefix + "\t";
		for(int i = 0; i < element.transform.childCount; i++){
			var child = element.transform.GetChild(i).GetComponent<iGUIElement>();
			result += TraceElement(child, childPrefix);
		}
		return result;
	}
}
