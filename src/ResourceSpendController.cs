/*
 * Checks stamina and energy against the user profile's current values before spending them, and
 * shows a localized alert when there is not enough. For coins and money, it either opens an
 * add-more screen straight away or asks the user first. Init must run before any Handle method, or
 * any Spend or Check call that can fail, because the alert container and both add-more actions are
 * set only there. Spend calls go through Check, and Check goes through Can, so a failed spend
 * shows the alert and changes nothing. The Can methods test on their own and show no UI.
 */
using System;
using IxleNor;
using ZennoNix;
using ZennoNix.Common;

public class ResourceSpendController : GameObjectSceneSingleton<ResourceSpendController>
{
	private MessagesGUIContainer m_messagesGUI;
	private Action m_showAddMoreCoins;
	private Action m_showAddMoreMoney;

	protected override void InitSingletonInstance()
	{
	}
	
	public void Init(MessagesGUIContainer messagesGUI, Action showAddMoreCoins, Action showAddMoreMoney) {
		m_messagesGUI=messagesGUI;
		m_showAddMoreCoins=showAddMoreCoins;
		m_showAddMoreMoney=showAddMoreMoney;
	}
	
	/// <summary>
	/// Returns true with no side effects when there is enough stamina; otherwise it shows the
	/// out-of-stamina alert and returns false.
	/// </summary>
	public bool CheckCanSpendStamina(int amount) {
		if(CanSpendStamina(amount)) {
			return true;
		}
		HandleNotEnoughStamina();
		return false;
	}
	
	public bool CheckCanSpendEnergy(int amount) {
		if(CanSpendEnergy(amount)) {
			return true;
		}
		HandleNotEnoughEnergy();
		return false;
	}
	
	public void SpendStamina(int amount) {
		if(CheckCanSpendStamina(amount)) {
			// The amount is negated, so a spend of 3 with 5 stamina passes the check (5 >= 3) and
			// calls ChangeStamina(-3).
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeStamina(-amount);
		}
	}
	
	public void SpendEnergy(int amount) {
		if(CheckCanSpendEnergy(amount)) {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeEnergy(-amount);
		}
	}
	
	public bool CanSpendStamina(int amount) {
		// The comparison is inclusive, so spending exactly the current amount is allowed.
		return GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetCurrentStamina() >= amount;
	}
	
	public bool CanSpendEnergy(int amount) {
		return GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.GetCurrentEnergy() >= amount;
	}
	
	public void HandleNotEnoughStamina() {
		m_messagesGUI.ShowAlert(Localization.Translate("IDS_OUT_OF_STAMINA"));
	}
	
	public void HandleNotEnoughEnergy() {
		m_messagesGUI.ShowAlert(Localization.Translate("IDS_OUT_OF_ENERGY"));
	}
	
	public void HandleNotEnoughCoins (bool shouldAsk)
	{
		HandleNotEnoughCoins (shouldAsk, null);
	}

	/// <summary>
	/// With shouldAsk, the add-more screen opens only if the user picks button 0 (the get-coins
	/// label), and agreedCallback runs after it. Without asking, the screen opens at once and
	/// agreedCallback is never invoked.
	/// </summary>
	public void HandleNotEnoughCoins (bool shouldAsk, Action agreedCallback)
	{
		Debug.Assert (m_showAddMoreCoins != null, "Add more coins controller not set.");
		if (shouldAsk) {
			string[] buttons = { Localization.Translate ("IDS_GET_COINS"), Localization.Translate ("IDS_NOT_NOW") };
			m_messagesGUI.ShowAlert (Localization.Translate ("IDS_NO_ENOUGH_COINS"), buttons, (buttonNumber) => {
				if (buttonNumber == 0) {
					m_showAddMoreCoins ();
					if (agreedCallback != null) {
						agreedCallback ();
					}
				}
			});
		} else {
			m_showAddMoreCoins ();
		}
	}

	public void HandleNotEnoughMoney (bool shouldAsk)
	{
		HandleNotEnoughMoney (shouldAsk, null);
	}

	public void HandleNotEnoughMoney (bool shouldAsk, Action agreedCallback)
	{
		Debug.Assert (m_showAddMoreMoney != null, "Add more money controller not set.");
		if (shouldAsk) {
			string[] buttons = { Localization.Translate ("IDS_GET_MONEY"), Localization.Translate ("IDS_NOT_NOW") };
			m_messagesGUI.ShowAlert (Localization.Translate ("IDS_NO_ENOUGH_MONEY"), buttons, (buttonNumber) => {
				if (buttonNumber == 0) {
					m_showAddMoreMoney ();
					if (agreedCallback != null) {
						agreedCallback ();
					}
				}
			});
		} else {
			m_showAddMoreMoney ();
		}
	}
}
