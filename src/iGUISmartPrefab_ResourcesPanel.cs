/*
 * Shows resource values in labels, keeping the energy, stamina and level figures in fields because
 * each of their labels is built from several values. Every setter stores its value and rebuilds
 * the whole label from the stored rest. Values can therefore arrive in any order, and a setter
 * that is never called leaves its part at zero. Coins and money are written straight through, and
 * the four "+" buttons only raise events.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>
/// The player's resources: coins, shiners, energy and stamina with their maximum and countdown, level
/// and experience; the "+" buttons ask for more of each.
/// </summary>
public class iGUISmartPrefab_ResourcesPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel resCoinsLabel;
	[HideInInspector]
	public iGUILabel resMoneyLabel;
	[HideInInspector]
	public iGUILabel resEnergyLabel;
	[HideInInspector]
	public iGUILabel resStaminaLabel;
	[HideInInspector]
	public iGUILabel resLevelLabel;
	[HideInInspector]
	public iGUIButton moreCoinsButton;
	[HideInInspector]
	public iGUIButton moreCashButton;
	[HideInInspector]
	public iGUIButton moreEnergyButton;
	[HideInInspector]
	public iGUIButton moreStaminaButton;
	[HideInInspector]
	public iGUIContainer resVisitorsPanel;

	/// <summary>
	/// Latest values set, in three groups that each feed one label: energy, stamina and level.
	/// </summary>
	private int m_energy, m_maxEnergy, m_energySeconds, m_stamina, m_maxStamina, m_staminaSeconds, m_level, m_experience, m_expToNextLevel;
	/// <summary>
	/// True after an unlim countdown is set and false after an increase countdown; it picks the
	/// label template.
	/// </summary>
	private bool m_energyUnlim, m_staminaUnlim;

	public event Action MoreCoinsButtonClicked;
	public event Action MoreCashButtonClicked;
	public event Action MoreEnergyButtonClicked;
	public event Action MoreStaminaButtonClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(moreCoinsButton, delegate(iGUIElement c) { if (MoreCoinsButtonClicked != null) MoreCoinsButtonClicked(); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(moreCashButton, delegate(iGUIElement c) { if (MoreCashButtonClicked != null) MoreCashButtonClicked(); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(moreEnergyButton, delegate(iGUIElement c) { if (MoreEnergyButtonClicked != null) MoreEnergyButtonClicked(); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(moreStaminaButton, delegate(iGUIElement c) { if (MoreStaminaButtonClicked != null) MoreStaminaButtonClicked(); });
	}

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	/// <summary>
	/// Nothing in this class turns the visitors panel back on.
	/// </summary>
	public void HideVisitorsPanel() { resVisitorsPanel.enabled = false; }

	public void SetCoins(int coins) { resCoinsLabel.label.text = Localization.Translate("IDS_RESOURCES_COINS", coins); }

	public void SetMoney(int money) { resMoneyLabel.label.text = Localization.Translate("IDS_RESOURCES_SHINERS", money); }

	public void SetEnergy(int value) { m_energy = value; UpdateEnergy(); }

	public void SetMaxEnergy(int value) { m_maxEnergy = value; UpdateEnergy(); }

	/// <summary>
	/// Here the seconds count to the next point; the unlim setter below reuses the same field for
	/// the time left on unlimited energy.
	/// </summary>
	public void SetSecondsTillEnergyIncrease(int seconds) { m_energySeconds = seconds; m_energyUnlim = false; UpdateEnergy(); }

	public void SetSecondsTillEnergyUnlimEnds(int seconds) { m_energySeconds = seconds; m_energyUnlim = true; UpdateEnergy(); }

	public void SetStamina(int value) { m_stamina = value; UpdateStamina(); }

	public void SetMaxStamina(int value) { m_maxStamina = value; UpdateStamina(); }

	public void SetSecondsTillStaminaIncrease(int seconds) { m_staminaSeconds = seconds; m_staminaUnlim = false; UpdateStamina(); }

	public void SetSecondsTillStaminaUnlimEnds(int seconds) { m_staminaSeconds = seconds; m_staminaUnlim = true; UpdateStamina(); }

	public void SetLevel(int level) { m_level = level; UpdateLevel(); }

	public void SetExperience(int experience) { m_experience = experience; UpdateLevel(); }

	public void SetExpToNextLevel(int experience) { m_expToNextLevel = experience; UpdateLevel(); }

	private void UpdateEnergy()
	{
		// Both templates get the same three arguments: the value, the maximum and the countdown
		// text.
		resEnergyLabel.label.text = Localization.Translate(m_energyUnlim ? "IDS_RESOURCES_ENERGY_UNLIM" : "IDS_RESOURCES_ENERGY", m_energy, m_maxEnergy, Countdown(m_energySeconds));
	}

	private void UpdateStamina()
	{
		resStaminaLabel.label.text = Localization.Translate(m_staminaUnlim ? "IDS_RESOURCES_STAMINA_UNLIM" : "IDS_RESOURCES_STAMINA", m_stamina, m_maxStamina, Countdown(m_staminaSeconds));
	}

	private void UpdateLevel()
	{
		// Experience and the amount needed for the next level go in as separate arguments; no
		// fraction is computed.
		resLevelLabel.label.text = Localization.Translate("IDS_RESOURCES_LEVEL", m_level, m_experience, m_expToNextLevel);
	}

	private static string Countdown(int seconds)
	{
		// Zero or negative gives no countdown; 125 seconds gives 2:05, and minutes are not wrapped
		// into hours, so 3700 gives 61:40.
		return seconds > 0 ? string.Format("{0}:{1:00}", seconds / 60, seconds % 60) : string.Empty;
	}
}
