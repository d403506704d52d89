/*
 * Keeps the player's active and completed quest lists and applies quest rewards and skip payments.
 * Adding, completing and resetting quests change Profile.Quests and Profile.QuestsCompleted and
 * then call UpdateProfile on the UserProfileManager singleton, with the multi-step changes inside
 * BeginUpdate/EndUpdate. Rewards go to the owning manager's Inventory. Profile must be assigned
 * before any call.
 */
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using UnityEngine;
using Debug = IxleNor.Debug;

namespace ZennoNix.UserProfile
{
public class UserProfileQuestsManager
{
	private UserProfileManager m_manager;

	public UserProfileQuestsManager( UserProfileManager manager )
	{
		m_manager = manager;
	}

	public UPProfile Profile { get; set; }

	#region internal logic
	/// <summary>
	/// Zero or negative amounts change nothing; Coins and Money are subtracted from their own
	/// balances without any balance check, and other currencies only trigger the assert.
	/// </summary>
	private static void DeductCost( UPProfile profile, int amount, iGUI.Currency currency )
	{
		if ( amount > 0 ) {
			Debug.Assert( currency == iGUI.Currency.Coins || currency == iGUI.Currency.Money, "Invalid currency", "{0}", new object[] { currency } );
			if ( currency == iGUI.Currency.Coins ) {
				profile.Coins -= amount;
			} else if ( currency == iGUI.Currency.Money ) {
				profile.Money -= amount;
			}
		}
	}
	#endregion

	#region public actions

	public UPQuest[] GetCurrentQuests()
	{
		return Profile.Quests.Objects;
	}

	public UPQuestCompleted[] GetCompletedQuests()
	{
		return Profile.QuestsCompleted.Objects;
	}

	public UPQuest PutNewQuest( Quest quest )
	{
		UPQuest newQuest = new UPQuest( quest );
		Profile.Quests.AddObject( newQuest );
		UserProfileManager.GetInstance().UpdateProfile();
		return newQuest;
	}

	public void CompleteQuest( UPQuest quest )
	{
		UserProfileManager.GetInstance().BeginUpdate();
		// The active quest is removed by its catalog id, and a completed entry is recorded before
		// the reward is granted.
		Profile.Quests.RemoveObjectByIdentifier( quest.QuestDescription.XmlModel.id );
		Profile.QuestsCompleted.AddObject( new UPQuestCompleted( quest.QuestDescription ) );

		m_manager.Inventory.ReceiveReward( quest.Reward );

		UserProfileManager.GetInstance().UpdateProfile();
		UserProfileManager.GetInstance().EndUpdate();
	}

	public void ResetQuests()
	{
		UserProfileManager.GetInstance().BeginUpdate();
		Profile.QuestsCompleted.Clear();
		Profile.Quests.Clear();
		UserProfileManager.GetInstance().UpdateProfile();
		UserProfileManager.GetInstance().EndUpdate();
	}

	public void ReduceMoneyForSkippingQuestCondition( IQuestCondition questCondition )
	{
		// Relies on the condition having a money price, since Value is read directly.
		DeductCost( Profile, questCondition.GetCompleteForMoney().Value, iGUI.Currency.Money );
		UserProfileManager.GetInstance().UpdateProfile();
	}

	#endregion

}

}
