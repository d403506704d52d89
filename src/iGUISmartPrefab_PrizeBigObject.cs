/*
 * Sets the prize label from a text id and an amount. The item and species variants also show the
 * picture only when an asset is given.
 */
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog.XMLModel;

/// <summary>One prize of a reward: an amount of a resource, or items, or a fish species.</summary>
public class iGUISmartPrefab_PrizeBigObject : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel prizeLabel;
	[HideInInspector]
	public iGUIImage prizeImage;

	public void SetCoins(int coins) { Set("IDS_PRIZE_COINS", coins); }

	public void SetMoney(int money) { Set("IDS_PRIZE_SHINERS", money); }

	public void SetExpirience(int experience) { Set("IDS_PRIZE_EXPERIENCE", experience); }

	public void SetReputation(int reputation) { Set("IDS_PRIZE_REPUTATION", reputation); }

	public void SetEnergy(int energy) { Set("IDS_PRIZE_ENERGY", energy); }

	public void SetStamina(int stamina) { Set("IDS_PRIZE_STAMINA", stamina); }

	public void SetInventory(int count, Asset image)
	{
		Set("IDS_PRIZE_ITEMS", count);
		prizeImage.enabled = image != null;
	}

	public void SetFishSpecies(Asset image)
	{
		// A species prize has no amount, so this template gets no argument.
		prizeLabel.label.text = Localization.Translate("IDS_PRIZE_FISH_SPECIES");
		prizeImage.enabled = image != null;
	}

	/// <summary>
	/// Every amount setter goes through here, so each template receives the amount as its one
	/// argument.
	/// </summary>
	private void Set(string id, int amount)
	{
		prizeLabel.label.text = Localization.Translate(id, amount);
	}
}
