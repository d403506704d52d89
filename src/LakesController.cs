/*
 * Ties the scene's MOLake objects to lake state and responds to lake events. Init runs once:
 * InitLakes indexes every MOLake by its lake id, gives each its state from the visited friend's
 * profile or the player's own profile, and hooks its clicks. The game-event subscriptions show
 * popups when a fish collection is completed or a lake is bought, and these can start a Facebook
 * share. Clicks open the visitor or management screen for the lake.
 */
using UnityEngine;
using System.Collections.Generic;
using IxleNor.Common;
using IxleNor;
using ZennoNix;
using ZennoNix.UserProfile;
using ZennoNix.Catalog;
using FBDialogs = ZennoNix.FBDialogs;

public class LakesController : MonoBehaviour
{

	private ManagementLogicDirector m_logicDirector;

	private Dictionary<string, MOLake> m_lakes;
	
	private bool m_initialized;
	
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(LakesController));

	public void Init(ManagementLogicDirector logicDirector)
	{
		// Guards against a second call adding the event handlers and click subscriptions twice.
		if(!m_initialized)
		{
			m_initialized = true;
			m_logicDirector = logicDirector;	
			
			InitLakes();
			
			GameEventsManager.SharedInstance.FishSpeciesCollectionWasCompleted += HandleFishCollectionWasCompleted;
			GameEventsManager.SharedInstance.LakeWasBought += HandleLakeWasBought;
		}		
	}

	void OnDestroy()
	{
		// Removing a handler that was never added has no effect, so this is fine even if Init
		// never ran.
		GameEventsManager.SharedInstance.FishSpeciesCollectionWasCompleted -= HandleFishCollectionWasCompleted;
		GameEventsManager.SharedInstance.LakeWasBought -= HandleLakeWasBought;
	}

	void HandleFishCollectionWasCompleted(FishSpeciesCollection obj)
	{
		m_logicDirector.GUIDirector.ShowFishCollectionCompletePopup(obj, (popup) =>
			{
				// The callback runs from the popup. Guests get the Facebook-required dialog
				// instead of a share.
				if(GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest())
				{
					m_logicDirector.GUIDirector.Messages.ShowFacebookRequiredDialog();
				}
				else
				{
					// The popup's root is marked passive while the share runs. Each of the three
					// callbacks clears it, and only the first also hides the popup.
					popup.Dialog.GetRootElement().passive = true;
					FBDialogs.ShareingHelper.ShareFishCollection(obj, () =>
						{
							popup.Dialog.GetRootElement().passive = false;
							popup.Hide();
						}, 
						() =>
						{
							popup.Dialog.GetRootElement().passive = false;
						}, (string error) =>
						{
							FBDialogs.ShareingHelper.HandleErrorWithMessage("ShareFishCollection", error, m_logicDirector.GUIDirector.Messages, () =>
								{
									popup.Dialog.GetRootElement().passive = false;
								});
						});
				}
				
			});
	}

	void HandleLakeWasBought(Lake obj)
	{
		// Follows the same guest check and passive-while-sharing pattern as the fish collection
		// handler.
		m_logicDirector.GUIDirector.ShowLakeWasBoughtPopup(obj, (popup) =>
			{
				if(GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest())
				{
					m_logicDirector.GUIDirector.Messages.ShowFacebookRequiredDialog();
				}
				else
				{
					popup.Dialog.GetRootElement().passive = true;
					FBDialogs.ShareingHelper.ShareNewLake(obj, () =>
						{
							popup.Dialog.GetRootElement().passive = false;
							popup.Hide();
						}, 
							() =>
						{
							popup.Dialog.GetRootElement().passive = false;
						}, (string error) =>
						{
							FBDialogs.ShareingHelper.HandleErrorWithMessage("ShareNewLake", error, m_logicDirector.GUIDirector.Messages, () =>
								{
									popup.Dialog.GetRootElement().passive = false;
								});
						});
				}
			});
	}

	public void InitLakes()
	{
		MOLake[] lakes = UnityHelper.FindObjects<MOLake>();
		m_lakes = new Dictionary<string, MOLake>();
		foreach(var lake in lakes)
		{
			// Both assertions report the lake's reference id and object name to help locate a
			// broken scene object.
			IxleNor.Debug.Assert(lake.LakeInfo != null, "Lake reference is invalid", "id:{0} gameobject.name:{1}", lake.lakeReference.id, lake.name);
			IxleNor.Debug.Assert(!m_lakes.ContainsKey(lake.LakeInfo.XmlModel.id), "Duplicate lake object", "id:{0} gameobject.name:{1}", lake.lakeReference.id, lake.name);
			// The indexer replaces any earlier entry with the same id.
			m_lakes[lake.LakeInfo.XmlModel.id] = lake;

			UPLake lakeState = null;
			// When visiting, states come from the friend's profile through the static lookup
			// rather than the player's own lake manager.
			if(m_logicDirector.IsVisiting)
			{
				UPProfile profile = FriendVisitingManager.GetInstance().FriendUser.Profile;
				lakeState = UserProfileLakesManager.GetLakeStateStatic(profile, lake.LakeInfo);
			}
			else
			{
				lakeState = GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.GetLakeState(lake.LakeInfo);
			}
			
			lake.SetState(lakeState);
			
			lake.Clicked += HandleLakeClicked;
		}
	}

	public void HandleLakeClicked(MOLake obj)
	{
		// Clicks are ignored while the site view is not taking collider-button clicks or buildings
		// are being edited.
		if(m_logicDirector.SiteView.HandlesClicksOnColliderButtons && !m_logicDirector.Buildings.IsEditingBuildings)
		{
			GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonClick);
			
			if(m_logicDirector.IsVisiting)
			{
				m_logicDirector.GUIDirector.ShowLakeVisitorScreen(obj);
			}
			else
			{
				m_logicDirector.GUIDirector.ShowLakeManagementScreen(obj);
			}
		}
	}

}
