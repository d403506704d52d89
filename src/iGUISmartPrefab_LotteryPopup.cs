/*
 * Shows a lottery reward popup with a day-streak counter drawn from digit textures, a description
 * that depends on whether this is the last day, and one prize drawn in a child prefab. Callers
 * fill it through SetDaysNumber, SetIsLastDay and SetPrize, then listen to ShareButtonClicked and
 * Dismissed. Init wires both buttons so that a click raises the matching event before the click
 * sound plays.
 */
using System;
using System.Linq;
using iGUI;
using ZennoNix;
using ZennoNix.UserProfile;
using UnityEngine;
using IxleNor;
using System.IO;
using ZennoNix.Catalog;
using Debug = IxleNor.Debug;

public class iGUISmartPrefab_LotteryPopup : SmartObjectBase, IDialog
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names!
	[HideInInspector]
	public iGUIPanel lotteryPopup;
	[HideInInspector]
	public iGUIButton lotteryCrossButton;
	[HideInInspector]
	public iGUIButton lotteryShareButton;
	[HideInInspector]
	public iGUILabel LotteryVisitedLabel;
	[HideInInspector]
	public iGUIImage imageDigit1;
	[HideInInspector]
	public iGUILabel labelShareButton;
	[HideInInspector]
	public iGUIImage imageDigit2;
	[HideInInspector]
	public iGUIContainer LotteryPrizeGizmo;
	[HideInInspector]
    public iGUILabel labelDescr;

	public event Action<IDialog> ShareButtonClicked;
    public event Action<IDialog> Dismissed;
    public iGUIElement GetRootElement() {return lotteryPopup;}

    public void OnShow() {
        GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.EpicWinPopup);
    }
    public void OnHide() {}

    protected override void Init()
    {
        iGUIButtonActionWrapper.WrapButtonClickCallback(lotteryCrossButton, OnCrossButtonClick);
        iGUIButtonActionWrapper.WrapButtonClickCallback(lotteryShareButton, OnShareButtonClick);
    }

    void OnCrossButtonClick(iGUIElement caller) {
        if (Dismissed != null) {
            Dismissed(this);
        }
        GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonClick);
    }

    void OnShareButtonClick(iGUIElement caller)
    {
        if (ShareButtonClicked != null) {
            ShareButtonClicked(this);
        }
        GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonClick);
    }

    /// <summary>
    /// Loads the Resources texture named icon_ followed by the digit and shows it. Resources.Load
    /// returns null when no such asset exists, which leaves the image empty but still enabled. The
    /// assertion keeps digit within 0..9.
    /// </summary>
    private void SetImageDigit(iGUIImage imageDigit, int digit)
    {
        Debug.Assert(digit < 10 && digit >= 0);
        Texture2D digitTexture = Resources.Load(string.Format("icon_{0}", digit), typeof(Texture2D)) as Texture2D;
        imageDigit.image = digitTexture;
        imageDigit.enabled = true;
    }

    /// <summary>
    /// imageDigit1 always shows the units digit and imageDigit2 the tens digit, which is shown only
    /// from 10 upward. For example, 7 loads icon_7 and hides imageDigit2, while 42 loads icon_2
    /// into imageDigit1 and icon_4 into imageDigit2. The assertion limits the count to 0..99.
    /// </summary>
    public void SetDaysNumber(int daysInRow)
    {
        Debug.Assert(daysInRow < 100 && daysInRow >= 0);
        SetImageDigit(imageDigit1, daysInRow % 10);
        if (daysInRow >= 10)
        {
            SetImageDigit(imageDigit2, daysInRow / 10);
        }
        else
        {
            imageDigit2.enabled = false;
        }
    }

    public void SetIsLastDay(bool IsLastDay)
    {
        if (IsLastDay)
        {
            labelDescr.label.text = Localization.Translate("IDS_LOTTERY_LAST_DAY_INSPIRATION");
        }
        else
        {
            labelDescr.label.text = Localization.Translate("IDS_LOTTERY_INSPIRATION");
        }
    }

    /// <summary>
    /// Each call builds a new big-prize prefab inside LotteryPrizeGizmo and shows only one reward
    /// kind, checked in the order coins, money, reputation, then the first inventory item. A reward
    /// with 50 coins and 10 money therefore shows only the coins. A reward matching none of these
    /// leaves the new prefab unset and hits the assertion.
    /// </summary>
    public void SetPrize(Reward reward)
    {
        Debug.Assert(reward.GetPrizesCount() == 1, "LotteryPrize has more than one prize");
        SmartPrefab<iGUISmartPrefab_PrizeBigObject> prefab = SmartPrefab<iGUISmartPrefab_PrizeBigObject>.Create(LotteryPrizeGizmo);
        if (reward.XmlModel.Coins > 0)
        {
            prefab.Script.SetCoins(reward.XmlModel.Coins);
        }
        else if (reward.XmlModel.Money > 0)
        {
            prefab.Script.SetMoney(reward.XmlModel.Money);
        }
        else if (reward.XmlModel.Reputation > 0)
        {
            prefab.Script.SetReputation(reward.XmlModel.Reputation);
        }
        else if (reward.InventoryItems.Length > 0)
        {
            prefab.Script.SetInventory(reward.InventoryItems[0].Count, reward.InventoryItems[0].Item.Image);
        }
        else
        {
            Debug.Assert(false, "Unsupported lottery reward: " + reward);
        }
    }
}
